/*
 * Turns its GameObject off and back on once, at Start.
 */
using UnityEngine;

public class AnimationActiveStart : MonoBehaviour {

	void Start () {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
	
}
