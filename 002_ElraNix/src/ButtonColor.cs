/*
 * Recolours every Text in m_TextList and every Image in m_ImageList together: MouseEnter applies
 * the two hover colours and MouseExit the two normal ones. Nothing in this class calls either
 * method, so they have to be hooked to pointer events from outside. Both lists must be assigned,
 * because a null list throws when its Count is read.
 */
using UnityEngine;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;
using Entry = UnityEngine.EventSystems.EventTrigger.Entry;
using System.Collections.Generic;

public class ButtonColor : MonoBehaviour
{
    [SerializeField]
    private List<Text> m_TextList;
    [SerializeField]
    private List<Image> m_ImageList;

    [SerializeField]
    private Color m_TextOnHoverColor;
    [SerializeField]
    private Color m_TextUnHoverColor;
    [SerializeField]
    private Color m_ImageOnHoverColor;
    [SerializeField]
    private Color m_ImageUnHoverColor;

    /// <summary>
    /// Empty lists are allowed, and the loops then change nothing.
    /// </summary>
    public void MouseEnter()
    {
        int textsize = m_TextList.Count;
        for (int i = 0; i < textsize; i++)
        {
            m_TextList[i].color = m_TextOnHoverColor;
        }

        int imagesize = m_ImageList.Count;
        for (int i = 0; i < imagesize; i++)
        {
            m_ImageList[i].color = m_ImageOnHoverColor;
        }
    }

    public void MouseExit()
    {
        int textsize = m_TextList.Count;
        for (int i = 0; i < textsize; i++)
        {
            m_TextList[i].color = m_TextUnHoverColor;
        }

        int imagesize = m_ImageList.Count;
        for (int i = 0; i < imagesize; i++)
        {
            m_ImageList[i].color = m_ImageUnHoverColor;
        }
    }
}
