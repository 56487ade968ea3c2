/*
 * Cycles through the child cameras one at a time. All are tagged MainCamera and deactivated first.
 * Each is then activated, turned one full revolution about its local up axis at rotationSpeed
 * degrees per second, and deactivated again. At 20, each child takes about 18 seconds.
 */
using System.Collections;
using UnityEngine;


public class SceneCameraProfiler : MonoBehaviour
{
    public float rotationSpeed = 20;

    private void Awake()
    {
        foreach (Transform child in transform)
        {
            child.tag = "MainCamera";
            child.gameObject.SetActive(false);
        }

        StartCoroutine(StartCor());
    }

    private IEnumerator StartCor()
    {
        foreach (Transform child in transform)
        {
            float angle = 0;
            child.gameObject.SetActive(true);
            while (angle < 360)
            {
                float dis = rotationSpeed * Time.deltaTime;
                angle += dis;
                child.Rotate(Vector3.up, dis);
                yield return null;
            }
            child.gameObject.SetActive(false);
        }
    }
}
