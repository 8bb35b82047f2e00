// Stand-in for the MaterialUI plugin's VectorImage: a graphic showing one icon of the icon font, keeping its icon and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class VectorImage : MaskableGraphic
    {
        [SerializeField] VectorImageData m_VectorImageData = new VectorImageData();

        public VectorImageData vectorImageData
        {
            get { return m_VectorImageData; }
            set { m_VectorImageData = value; SetAllDirty(); }
        }
    }
}
