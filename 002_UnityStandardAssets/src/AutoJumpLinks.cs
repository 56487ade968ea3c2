/*
 * Defines a one-way navmesh jump from start to end, registers it with its group, and samples a
 * Bezier curve through start, the corner transforms and end. Start sets up the trigger, an editor
 * preview line and the OffMeshLink. GetCorners snapshots positions into a shared list that
 * BezierTime and GetPosList read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class AutoJumpLinks : MonoBehaviour
{
	public Transform start;

	public Transform end;

	public AutoJumpGroup group;

	public int configCode;

	public List<Transform> corners;

	public int pointLenth = 15;

	private List<Vector3> vconrners;

	private List<Vector3> posList;

	private LineRenderer lineRenderer;

	private OffMeshLink nvOffLink;

	private void Start()
	{
		base.gameObject.GetComponent<BoxCollider>().isTrigger = true;
		this.lineRenderer = base.gameObject.GetComponent<LineRenderer>();
		// The preview line is added and styled only in the editor; during play it is hidden.
		if (Application.isEditor)
		{
			if (this.lineRenderer == null)
			{
				this.lineRenderer = base.gameObject.AddComponent<LineRenderer>();
			}
			this.lineRenderer.shadowCastingMode = ShadowCastingMode.Off;
			this.lineRenderer.receiveShadows = false;
			this.lineRenderer.startWidth = 0.3f;
			this.lineRenderer.endWidth = 0.1f;
		}
		if (Application.isPlaying && this.lineRenderer != null)
		{
			this.lineRenderer.enabled = false;
		}
		int instanceID = base.GetInstanceID();
		// Keying by instance ID stops a repeated Start from adding the link twice; OnDestroy
		// removes the same key.
		if (this.group != null && !this.group.m_jumps.ContainsKey(instanceID))
		{
			this.group.m_jumps.Add(instanceID, this);
		}
		this.nvOffLink = base.gameObject.GetComponent<OffMeshLink>();
		// An existing link is only reused if it already joins start to end. Otherwise it is removed
		// and a new link is added and wired up below.
		if (this.nvOffLink != null && (this.nvOffLink.startTransform != this.start || this.nvOffLink.endTransform != this.end))
		{
			// Destroy cannot be used in edit mode, so DestroyImmediate is used outside play.
			if (Application.isPlaying)
			{
				UnityEngine.Object.Destroy(this.nvOffLink);
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(this.nvOffLink);
			}
			this.nvOffLink = null;
		}
		if (this.nvOffLink == null)
		{
			this.nvOffLink = base.gameObject.AddComponent<OffMeshLink>();
		}
		this.nvOffLink.startTransform = this.start;
		this.nvOffLink.endTransform = this.end;
		this.nvOffLink.area = NavMesh.GetAreaFromName("Walkable");
		this.nvOffLink.biDirectional = false;
		this.nvOffLink.UpdatePositions();
		base.gameObject.layer = LayerMask.NameToLayer("EtTrigger");
		base.gameObject.tag = "SkipGate";
	}

	private void OnDestroy()
	{
		if (this.group != null)
		{
			this.group.m_jumps.Remove(base.GetInstanceID());
		}
	}

	public List<Vector3> GetPosList()
	{
		// The sampled curve is cached, so later moves of the transforms are not picked up here.
		if (this.posList == null || this.posList.Count < 0)
		{
			List<Vector3> corners = this.GetCorners();
			this.posList = this.Bezier(corners, (float)this.pointLenth, null);
		}
		return this.posList;
	}

	public List<Vector3> GetCorners()
	{
		if (this.vconrners == null)
		{
			this.vconrners = new List<Vector3>();
		}
		this.vconrners.Clear();
		if (this.start != null)
		{
			this.vconrners.Add(this.start.position);
		}
		// corners is read without a null check, so it must be assigned; a null start or end is
		// just left out.
		for (int i = 0; i < this.corners.Count; i++)
		{
			this.vconrners.Add(this.corners[i].position);
		}
		if (this.end != null)
		{
			this.vconrners.Add(this.end.position);
		}
		return this.vconrners;
	}

	public float BezierTimeLua(float curTime, float totalTime, out float y, out float z)
	{
		y = 0f;
		z = 0f;
		Vector3 vector = this.BezierTime(curTime, totalTime, null);
		float x = vector.x;
		y = vector.y;
		z = vector.z;
		return x;
	}

	public Vector3 BezierTime(float curTime, float totalTime = 2f, List<Vector3> p = null)
	{
		// Once vconrners exists it is reused as is, so positions are those from the last
		// GetCorners call.
		if (this.vconrners == null)
		{
			p = this.GetCorners();
		}
		else
		{
			p = this.vconrners;
		}
		if (totalTime <= 0f)
		{
			totalTime = 1f;
		}
		// A zero or negative total becomes 1 and overshoot is clamped; curTime 3 with totalTime 2
		// gives t = 1.
		if (curTime > totalTime)
		{
			curTime = totalTime;
		}
		float t = curTime / totalTime;
		return this.Bezier(t, p);
	}

	public List<Vector3> Bezier(List<Vector3> p, float totalNum, List<Vector3> corners = null)
	{
		if (totalNum < 0f)
		{
			totalNum = 1f;
		}
		if (corners == null)
		{
			corners = new List<Vector3>();
		}
		else
		{
			corners.Clear();
		}
		if (p.Count == 0)
		{
			return corners;
		}
		float num = 1f / totalNum;
		float num2 = 0f;
		// Sampling starts at t = 1/totalNum, not 0, so the first point of p is not emitted; with
		// 15, t steps by 1/15.
		while (num2 < 1f)
		{
			num2 += num;
			Vector3 item = this.Bezier(num2, p);
			corners.Add(item);
		}
		return corners;
	}

	/// <summary>
	/// Repeatedly interpolates neighbouring points, one fewer each pass, until one remains; for
	/// three points at t = 0.5 it takes the midpoints of AB and BC, then their midpoint.
	/// </summary>
	public Vector3 Bezier(float t, List<Vector3> p)
	{
		if (p.Count < 2)
		{
			return p[0];
		}
		List<Vector3> list = new List<Vector3>();
		for (int i = 0; i < p.Count - 1; i++)
		{
			Vector3 item = (1f - t) * p[i] + t * p[i + 1];
			list.Add(item);
		}
		return this.Bezier(t, list);
	}
}
