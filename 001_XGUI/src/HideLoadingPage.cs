/*
 * Before the first scene loads, creates a persistent object whose CheckFrame component removes
 * itself on its second Update, leaving the empty object in place.
 */
using UnityEngine;

internal class HideLoadingPage : MonoBehaviour
{
  [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
  static void OnGameLaunch()
  {
    GameObject guiWrapperWindow = new GameObject("HideLoadingPage");
    guiWrapperWindow.AddComponent<CheckFrame>();
    GameObject.DontDestroyOnLoad(guiWrapperWindow);
  }
}

internal class CheckFrame : MonoBehaviour
{
  int frameCnt = 0;
  void Update()
  {
    this.frameCnt++;
    if (frameCnt == 2)
    {
      Destroy(this);
    }
  }
}
