/*
 * After nextTime seconds of scaled game time, spawns prefab at the scene root, keeps it across
 * scene loads and destroys it nextDestoryTime seconds later; with no prefab the coroutine ends at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XSNextNewStory : MonoBehaviour
{
    public GameObject prefab = null;
    public float nextTime = 2.0f;
    public float nextDestoryTime = 3.0f;

    IEnumerator Start()
    {
        if (prefab)
        {
            yield return new WaitForSeconds(nextTime);
            var go = GameObject.Instantiate(prefab);
            GameObject.DontDestroyOnLoad(go);
            GameObject.Destroy(go, nextDestoryTime);
        }
    }
}
