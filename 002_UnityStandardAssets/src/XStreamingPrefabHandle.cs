using UnityEngine;

/// <summary>
/// Behaviour with empty Start and Update; only its presence on a prefab matters.
/// </summary>
public class XStreamingPrefabHandle : MonoBehaviour {
    void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
