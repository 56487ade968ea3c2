/*
 * Collects jump links that register themselves by instance ID; jumpFinish turns true once jumpstep
 * reaches the number registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoJumpGroup : MonoBehaviour
{
	[HideInInspector]
	public int jumpstep;

	public string groupName;

	/// <summary>
	/// Count of live groups; an unnamed group takes it as its suffix.
	/// </summary>
	public static int count;

	[HideInInspector]
	public Dictionary<int, AutoJumpLinks> m_jumps = new Dictionary<int, AutoJumpLinks>();

	private void Start()
	{
		count++;
		if (string.IsNullOrEmpty(this.groupName))
		{
			this.groupName = "group_" + count;
		}
	}

	public bool jumpFinish
	{
		get
		{
			return this.jumpstep >= this.m_jumps.Count;
		}
	}

	private void OnDestroy()
	{
		count--;
	}
}
