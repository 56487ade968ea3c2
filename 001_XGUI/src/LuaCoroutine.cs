/*
 * Lets callers wait on any yield value, running it as a nested coroutine when it is an
 * IEnumerator, and then invoke an optional callback.
 */
using System.Collections;
using UnityEngine;

public class LuaCoroutine : MonoBehaviour
{
    void Start ()
    {
        // Hides the host object from the hierarchy and keeps it out of saved scenes.
        gameObject.hideFlags = HideFlags.HideAndDontSave;
    }

    public void YieldAndCallback(object to_yield, System.Action callback)
    {
        StartCoroutine(CoBody(to_yield, callback));
    }

    private IEnumerator CoBody(object to_yield, System.Action callback)
    {
        if (to_yield is IEnumerator)
        {
            yield return StartCoroutine((IEnumerator)to_yield);
        }
        else
        {
            yield return to_yield;
        }

        if (callback != null)
        {
            callback();
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
