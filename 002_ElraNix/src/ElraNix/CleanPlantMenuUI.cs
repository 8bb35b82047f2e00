using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class CleanPlantMenuUI : MonoBehaviour
    {
        private bool landObstacle;
        private bool pathRotation;

        public Slider BrushSize;
        public Slider BrushAlpha;
        public Slider HeightSensitivity;

        /// <summary>
        /// Each enable switches the manager to the path state and pushes the current slider values.
        /// Painting then starts from what the sliders show.
        /// </summary>
        private void OnEnable()
        {
            CleanPlantPathManager.ChangeState(CleanPlantPathManager.CleanPlantPath);
            CleanPlantPathManager.brushAlpha = BrushAlpha.value;
            CleanPlantPathManager.brushSize = BrushSize.value;

            // The retrieve flag is set, the stored flags are taken as the panel's own and written back
            // unchanged through GeneratePathMap.
            GalbevelHttpNew.PathMapDataRetrieve = true;
            landObstacle = GalbevelHttpNew.pathMapData.land_obstacle;
            pathRotation = GalbevelHttpNew.pathMapData.patherRotation;
            GeneratePathMap(landObstacle, pathRotation);

        }

        // Use this for initialization
        void Start()
        {
            // Slider ranges are set in Start, which runs after the first OnEnable, so that first
            // OnEnable reads values clamped to the inspector ranges.
            BrushSize.minValue = 0.3f;
            BrushSize.maxValue = 3;

            BrushAlpha.minValue = 0.01f;
            BrushAlpha.maxValue = 1;

            HeightSensitivity.minValue = 0.01f;
            HeightSensitivity.maxValue = 2;
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void CleanHeight()
        {
            CleanPlantPathManager.ChangeState(CleanPlantPathManager.CleanPlantHeight);
        }
        public void CleanPath()
        {
            CleanPlantPathManager.ChangeState(CleanPlantPathManager.CleanPlantPath);
        }
        public void CleanLight()
        {
            CleanPlantPathManager.ChangeState(CleanPlantPathManager.CleanPlantLight);
        }

        public void CleanPlant()
        {
            CleanPlantPathManager.ChangeState(CleanPlantPathManager.CleanPlantPlant);
        }

        public void HeightSensitivityValueChange(float _value)
        {
            CleanPlantPathManager.instance.sensitivityValue = _value;
        }
        public void BrushChange(Sprite _value)
        {
            CleanPlantPathManager.instance.brushSprite = _value;
        }

        public void BrushAlphaValueChange(float _value)
        {
            CleanPlantPathManager.brushAlpha = _value;
        }
        public void BrushSizeValueChange(float _value)
        {
            CleanPlantPathManager.brushSize = _value;
        }

        public void CancelPlacement()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Writes the two local flags (those taken from the stored path map when the panel opened) into
        /// the shared path data, uploads it, then closes the panel.
        /// </summary>
        public void SavePlantPath()
        {
            GeneratePathMap(landObstacle, pathRotation);
            GalbevelHttpNew.GetInstance().UploadPathMap(GalbevelHttpNew.pathMapData);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only copies the flags into GalbevelHttpNew.pathMapData. Nothing is sent until
        /// UploadPathMap is called.
        /// </summary>
        public void GeneratePathMap(bool _land_obstacle, bool _pathRotation)
        {
            GalbevelHttpNew.pathMapData.land_obstacle = _land_obstacle;
            GalbevelHttpNew.pathMapData.patherRotation = _pathRotation;

        }
    }
}
