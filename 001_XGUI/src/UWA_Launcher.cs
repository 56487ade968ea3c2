/*
 * On Awake, also in edit mode, adds a UWA GUIWrapper to this object if it is missing and copies
 * ControlByPoco into its static setting.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UWA_Launcher : MonoBehaviour
{
  [Tooltip("Enable this to make UWA GOT controlled by Poco. [Not supported on IL2CPP]")]
  public bool ControlByPoco = false;

  private void Awake()
  {
    Refresh(true);
  }

  private void Refresh(bool removeOthers)
  {
    if(this.gameObject.GetComponent<UWA.Windows.GUIWrapper>() == null)
    {
      this.gameObject.AddComponent<UWA.Windows.GUIWrapper>();
    }

    UWA.Windows.GUIWrapper.ControlByPoco = ControlByPoco;
  }
}
