/*
 * Dropdown that removes all value-changed listeners and drops the event, on demand or when
 * destroyed.
 */
using UnityEngine.UI;

namespace XGUI
{
    public class XDropDown : Dropdown
    {
        public void ClearEvent()
        {
            if (onValueChanged != null)
            {
                onValueChanged.RemoveAllListeners();
                // Setting the event to null makes any later call skip this block through the null
                // check.
                onValueChanged = null;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ClearEvent();
        }
    }
}
