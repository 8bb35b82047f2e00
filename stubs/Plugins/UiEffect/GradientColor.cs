// Stand-in for the UiEffect plugin's GradientColor: a mesh effect that keeps the top and bottom colours of a graphic's gradient; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace UiEffect
{
    public class GradientColor : BaseMeshEffect
    {
        public Color colorTop = Color.white;
        public Color colorBottom = Color.black;

        // Turning the effect on or off asks the graphic to rebuild its mesh, as mesh effects do.
        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
    }
}
