/*
 * Polls Screen.orientation every frame and, when it differs from the last value seen (first taken
 * at Start), passes it as an int to the static onUpdateOrientation. That delegate is shared by
 * every instance and cleared when any instance is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScreenOrientationComponent : MonoBehaviour
{
    private ScreenOrientation currentOrientation;

    public static UnityAction<int> onUpdateOrientation;
    void Start()
    {
        currentOrientation = Screen.orientation;
    }
    

    // Update is called once per frame
    void Update()
    {
        if (currentOrientation != Screen.orientation)
        {
            currentOrientation = Screen.orientation;
            try
            {
                if (onUpdateOrientation != null)
                    onUpdateOrientation(currentOrientation.ToInt());
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }

    private void OnDestroy()
    {
        onUpdateOrientation = null;
    }
}
