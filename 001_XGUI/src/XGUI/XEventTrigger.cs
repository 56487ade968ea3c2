/*
 * Extends Unity's EventTrigger so that ClearEvent, which OnDestroy also runs, removes every
 * listener from each entry and then empties the entry list and sets it to null.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.Events;
 
namespace XGUI
{
    public class XEventTrigger : EventTrigger, XIEvent
    {
        public void ClearEvent()
        {
            if (triggers != null)
            {
                for (int i = 0; i < triggers.Count; i++)
                {
                    triggers[i].callback.RemoveAllListeners();
                }
                triggers.Clear();
                triggers = null;

            }
        }

        private void OnDestroy()
        {
            ClearEvent();
        }
    }
}
