/*
 * Shows or hides every GameObject in an inspector-assigned list at once; a null list makes both
 * methods do nothing, but every entry in a non-null list must be assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveOrDisactiveList : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> objs;

    public void SetActive()
    {
        if (objs != null)
        {
            int length = objs.Count;
            for (int i = 0; i < length; i++)
            {
                objs[i].SetActive(true);
            }
        }
    }

    public void DisActive()
    {
        if (objs != null)
        {
            int length = objs.Count;
            for (int i = 0; i < length; i++)
            {
                objs[i].SetActive(false);
            }
        }
    }
}
