/*
 * Tracks which Target_UnityBoxCollider objects are selected by listening to their static selection
 * events. When the Delete key is released, it asks HouseDesignManager to remove each selected one.
 * Start needs HouseDesignManager.instance to exist, since it subscribes to its scene-load event.
 */
using UnityEngine;
using Assets.Plugins.GalbevelObjectPlacement.Scripts.Targets;
using ElraNix;
using System.Collections.Generic;
using System;

public class GalbevelHoseManager : MonoBehaviour {
    /// <summary>
    /// Add does not check for duplicates, and Remove drops only the first match.
    /// </summary>
    List<Target_UnityBoxCollider> selected = new List<Target_UnityBoxCollider>();
    void Start()
    {
        // The events are static, so selections of any target are caught.
        Target_UnityBoxCollider.OnAnySelectedEvent += Target_UnityBoxCollider_OnAnySelectedEvent;
        Target_UnityBoxCollider.OnAnyDeSelectedEvent += Target_UnityBoxCollider_OnAnyDeSelectedEvent;
        HouseDesignManager.instance.OnLoadSceneEvent += Instance_OnLoadSceneEvent;

    }

    private void Instance_OnLoadSceneEvent(object sender, System.EventArgs e)
    {
        
    }

   // Update is called once per frame
    void Update () {
	    if(Input.GetKeyUp(KeyCode.Delete))
        {
            // Iterates over a copy, because the list is modified inside the loop.
            foreach(Target_UnityBoxCollider t in selected.ToArray())
            {
                // The manager's record drops it and destroys it, or hides a preset product.
                HouseDesignManager.instance.removeProductInstanceFromDict(t.gameObject, null);
                selected.Remove(t);
            }
        }
	}

    private void Target_UnityBoxCollider_OnAnySelectedEvent(object sender, Target_UnityBoxCollider.SelecteEventArgs e)
    {
        selected.Add(e.selected);
    }

    private void Target_UnityBoxCollider_OnAnyDeSelectedEvent(object sender, Target_UnityBoxCollider.SelecteEventArgs e)
    {
        selected.Remove(e.selected);
    }

}
