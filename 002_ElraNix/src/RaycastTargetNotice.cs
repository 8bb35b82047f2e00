/*
 * Draws a blue outline in the editor's Gizmos pass around every MaskableGraphic in the scene whose
 * raycastTarget is on, which makes the graphics that catch clicks visible.
 */
using UnityEngine;

public class RaycastTargetNotice : MonoBehaviour {

    /// <summary>
    /// One shared corner buffer, reused for each graphic.
    /// </summary>
    private static Vector3[] fourCorners = new Vector3[4];

    void OnDrawGizmos()
    {
        foreach (UnityEngine.UI.MaskableGraphic graphic
        in FindObjectsOfType<UnityEngine.UI.MaskableGraphic>())
        {
            if (graphic.raycastTarget)
            {
                var rectTransform = graphic.transform as RectTransform;
                rectTransform.GetWorldCorners(RaycastTargetNotice.fourCorners);
                Gizmos.color = Color.blue;
                for (int i = 0; i < 4; i++)
                {
                    // (i + 1) % 4 closes the outline by joining corner 3 back to corner 0.
                    Gizmos.DrawLine(
                    RaycastTargetNotice.fourCorners[i],
                    RaycastTargetNotice.fourCorners[(i + 1) % 4]);
                }
            }
        }
    }
}
