/*
 * Joystick component that receives move events from the event system while it is selected, and
 * stores each event's move vector under the key MoveVector through its indexer, overwriting the
 * previous vector.
 */
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    [AddComponentMenu("GalbevelUI/GalbevelUIVirtualJoystick")]
    public partial class GalbevelUIVirtualJoystick : GalbevelUIComponent , IEventSystemHandler , IMoveHandler
    {
        /// <summary>
        /// Keeps the last move vector in the resource bag.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            this["MoveVector"] = eventData.moveVector;
        }
    }

}
