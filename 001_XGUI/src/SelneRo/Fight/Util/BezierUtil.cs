/*
 * Evaluates Bezier curves from control points. The sampling overloads fill a list with evenly
 * spaced points, the time overload maps elapsed time against total time to t, and the core
 * overload reduces the points recursively.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SelneRo.Fight.Util
{//贝塞尔公式
	public class BezierUtil
	{// p 控制点，totalNum 采样个数

		public static List<Vector3> Bezier(List<Transform> p, float totalNum, List<Vector3> corners = null)
		{
			List<Vector3> pos = new List<Vector3>();
			for (int i = 0; i < p.Count ; i++)
			{
				if (p[i] != null)
					pos.Add(p[i].position);
			}

			return Bezier(pos, totalNum, corners);
		}

		public static List<Vector3> Bezier(List<Vector3> p, float totalNum, List<Vector3> corners = null)
		{
			// Samples start at i=1, so t=0 is skipped: a totalNum of 4 gives t values of 0.25,
			// 0.5, 0.75 and 1. A list that is passed in is cleared and reused.
			if (totalNum <= 0) totalNum = 1;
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

			for (int i = 1; i <= totalNum; i++)
			{
				corners.Add(Bezier(i / totalNum, p));
			}
			return corners;
		}

		public static Vector3 Bezier(float curTime, float totalTime, List<Vector3> p)
		{
			if (totalTime <= 0)
				totalTime = 1;

			if (curTime > totalTime)
				curTime = totalTime;

			return Bezier(curTime / totalTime, p);
		}

		public static Vector3 Bezier(float t, List<Vector3> p)
		{
			if (p.Count < 2)
			{
				return p[0];
			}

			List<Vector3> pos1 = new List<Vector3>();
			for (int i = 0; i < p.Count - 1; i++)
			{
				// Each pass blends neighbouring points and drops one point. Three points at t=0.5
				// become two midpoints, then the midpoint of those two.
				Vector3 v1 = (1 - t) * p[i] + t * p[i + 1];
				pos1.Add(v1);
			}

			return Bezier(t, pos1);
		}
		
		public static Vector3 Bezier(float t, List<Transform> p)
		{
			if (p.Count < 2)
			{
				return p[0].position;
			}

			List<Vector3> pos1 = new List<Vector3>();
			for (int i = 0; i < p.Count; i++)
			{
				pos1.Add(p[i].position);
			}

			return Bezier(t, pos1);
		}
	}
}
