/*
 * Creates batches of empty GameObjects under a "MyGoods" child, which is made on first use. Update
 * spawns one batch of 1000–1999 objects whenever a random 0.1–1 s timer runs out, stopping after
 * 20 batches. OnDestroy destroys the container together with every object it holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CreateRandomGoods : MonoBehaviour
{
	private List<GameObject> objs;
	private GameObject node;
	private int randomNum = 1;
	/// <summary>
	/// Starts at 0, so the first batch is created on the first Update.
	/// </summary>
	private float time;
	private bool isStart = true;
	/// <summary>
	/// Batches left before spawning stops.
	/// </summary>
	private int holeTime = 20;

	private List<UnityAction> functionList;
	private int methodIndex;


	// Start is called before the first frame update
	void Start()
    {
		functionList = new List<UnityAction>();
	}

	// Update is called once per frame
	void Update()
    {
		if (!isStart)
        {
			return;
		}
		time -= Time.deltaTime;
		if (time <= 0)
		{
			CreateRandom();
			for (int i = 0; i < 5 && functionList.Count > 0; i++)
			{
				methodIndex = Random.Range(0, functionList.Count - 1);
				functionList[methodIndex]();
			}

			holeTime -= 1;
			if (holeTime <= 0)
			{
				isStart = false;
				ReleaseObjects();
			}
			time = Random.Range(0.1f, 1f);
		}
	}

	private void CreateRandom()
    {
        if(node == null)
        {
			node = new GameObject("MyGoods");
			node.transform.SetParent(transform);
		}
		if (objs == null)
		{
			objs = new List<GameObject>();
		}
		// The integer Range excludes the upper bound, so 1000 to 1999 objects.
		randomNum = Random.Range(1000, 2000);
		for (int i = 0; i < randomNum; i++)
        {
			var obj = new GameObject();
			obj.transform.SetParent(node.transform);
			objs.Add(obj);
        }
    }

	public void ReleaseObjects()
    {
	}

    private void OnDestroy()
    {
        if(objs != null)
        {
			// Destroying the container also destroys every child created under it.
			DestroyImmediate(node);
			node = null;
			objs.Clear();
			objs = null;

		}
    }
}
