using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// 清理植物/路径编辑的状态: which layer the brush edits (path, height, light or plant) and the
    /// brush settings that CleanPlantMenuUI's sliders set. The instance is set in Awake.
    /// </summary>
    public class CleanPlantPathManager : MonoBehaviour
    {
        public static CleanPlantPathManager instance;

        #region 编辑状态
        //路径
        public const int CleanPlantPath = 0;
        //高度
        public const int CleanPlantHeight = 1;
        //灯光
        public const int CleanPlantLight = 2;
        //植物
        public const int CleanPlantPlant = 3;
        #endregion

        /// <summary>
        /// 当前编辑状态, one of the constants above.
        /// </summary>
        public static int currentState = CleanPlantPath;

        //笔刷大小
        public static float brushSize = 1f;
        //笔刷透明度
        public static float brushAlpha = 1f;

        //高度灵敏度
        public float sensitivityValue = 1f;
        //笔刷形状
        public Sprite brushSprite;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 切换编辑状态; an unknown state is logged and leaves the current one.
        /// </summary>
        public static void ChangeState(int _state)
        {
            if (_state < CleanPlantPath || _state > CleanPlantPlant)
            {
                Debuger.LogError("CleanPlantPathManager: unknown state " + _state);
                return;
            }
            currentState = _state;
            Debuger.Log("CleanPlantPathManager state: " + _state);
        }
    }
}
