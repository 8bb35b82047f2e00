// Stand-in for the MaterialUI plugin's LinearProgressIndicator: keeps the progress (0..1) or the indeterminate state, and sizes its bar.
using UnityEngine;

namespace MaterialUI
{
    public class LinearProgressIndicator : MonoBehaviour
    {
        /// <summary>The bar: its right anchor follows the progress when set.</summary>
        [SerializeField] RectTransform m_BarRectTransform;
        [SerializeField] float m_CurrentProgress;
        [SerializeField] bool m_IsIndeterminate;

        public RectTransform barRectTransform { get { return m_BarRectTransform; } set { m_BarRectTransform = value; } }
        public float currentProgress { get { return m_CurrentProgress; } }
        public bool isIndeterminate { get { return m_IsIndeterminate; } }

        /// <summary>Shows a known progress; animate only smooths the drawn bar, so the value is taken at once here.</summary>
        public void SetProgress(float progress, bool animate = true)
        {
            m_IsIndeterminate = false;
            m_CurrentProgress = Mathf.Clamp01(progress);
            if (m_BarRectTransform != null)
            {
                m_BarRectTransform.anchorMin = new Vector2(0, m_BarRectTransform.anchorMin.y);
                m_BarRectTransform.anchorMax = new Vector2(m_CurrentProgress, m_BarRectTransform.anchorMax.y);
            }
        }

        /// <summary>Work of unknown length: the bar runs back and forth with no value.</summary>
        public void StartIndeterminate()
        {
            m_IsIndeterminate = true;
            m_CurrentProgress = 0;
        }
    }
}
