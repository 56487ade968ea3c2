/*
 * Provides a lazily created singleton component that persists across scene loads. The first read
 * of Instance builds its GameObject. InitBugly replaces the three default Bugly app IDs with the
 * configured ones.
 */
using SelneRo;

public class PlugManager : UnityEngine.MonoBehaviour
{
    #region Attribute
    private static PlugManager m_Instance;
    #endregion

    #region Method
    public void InitBugly()
    {
        // The config array must hold exactly three entries, in the order iOS, Android, Android
        // test; any other length keeps the defaults below.
        if (XConfig.defaultConfig.buglyAppIDs != null && XConfig.defaultConfig.buglyAppIDs.Length == 3)
        {
            BuglyAppIDForiOS = XConfig.defaultConfig.buglyAppIDs[0];
            BuglyAppIDForAndroid = XConfig.defaultConfig.buglyAppIDs[1];
            BuglyAppIDForAndroidTest = XConfig.defaultConfig.buglyAppIDs[2];
        }
    }
    #endregion

    #region Interface
    public static PlugManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                var newObj = new UnityEngine.GameObject("PlugManager");
                m_Instance = newObj.AddComponent<PlugManager>();
                // Keeps the object across scene loads, so later Instance reads return the same
                // component.
                UnityEngine.Object.DontDestroyOnLoad(newObj);


                // Parenting under "selnero" happens only if that object exists at first access;
                // later access never re-parents.
                var selnero = UnityEngine.GameObject.Find("selnero");
                if (selnero != null)
                {
                    newObj.transform.SetParent(selnero.transform);
                }
            }

            return m_Instance;
        }
    }


    /// <summary>
    /// Placeholder defaults that stay in use unless InitBugly finds a valid three-entry config.
    /// </summary>
    private string BuglyAppIDForiOS = "BUGLY_APP_ID_IOS";
    private string BuglyAppIDForAndroid = "BUGLY_APP_ID_ANDROID";
    private string BuglyAppIDForAndroidTest = "BUGLY_APP_ID_ANDROID_TEST";

    #endregion
}
