/*
 * Moves a small item to a landing point along one of two paths: Throw starts a simulated arc
 * (logicType 1) and ThrowBezier starts a quadratic curve (logicType 2), and Update runs the
 * matching step until the item arrives. Both store the destination and an optional callback that
 * is invoked once on arrival. Stop clears that callback and snaps the item to the stored
 * destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{ 	//小东西落地
	public class DropMotion : BaseMotion
	{
		private float vSpeed;

		private float vAcceleration;

		private float gravity =9.8f;

		private float hSpeed = 10f;

		private float hAcceleration = 2f;

		private float totalTime;

		private float runTime;

		private Vector3 dirction;

		private Vector3 destinationP;

		private float dy;

		private ActionX luaOnDone = null;

		private int logicType = 1;

		private List<Vector3> corners = new List<Vector3>();

		public DropMotion(Transform trans) : base(trans)
		{

		}

		public override void Update(float deltaTime,float time)
		{
			if (mEnable == false)
			{
				return;
			}

			if (logicType == 1)
				UpdatePyhsic(deltaTime, time);
			else if(logicType == 2)
			{
				UpdateBeier(deltaTime, time);
			}
		}

		private void UpdateBeier(float deltaTime, float time)
		{
			hSpeed += hAcceleration * deltaTime;

			// Progress grows with speed scaled by 0.1. At the default speed of 10 it advances 1
			// per second, so a totalTime of 2 finishes in under 2 s because the speed keeps
			// rising.
			runTime += hSpeed * deltaTime*0.1f;
			var po = BezierUtil.Bezier(runTime, totalTime, corners);
			
			// At the end the clamped curve point equals endPos, so the final position write below
			// agrees with destinationP.
			if (runTime >= totalTime)
			{
				mEnable = false;
				mTransform.position = destinationP;
				if (luaOnDone != null)
				{
					luaOnDone();
				}
			}

			if (mEnable)
			{
				mTransform.LookAt(po);
			}
			else
			{
				mTransform.localRotation = Quaternion.identity;
			}
			
			mTransform.position = po;
		}

		private void UpdatePyhsic(float deltaTime, float time)
		{
			
			hSpeed += hAcceleration * deltaTime;

			// Gravity changes the vertical acceleration rather than the speed, so the fall
			// steepens faster than a plain parabola.
			vAcceleration -= gravity * deltaTime;
			vSpeed += vAcceleration * deltaTime;

			Vector3 nowPos = mTransform.position;
			nowPos.y = 0f;

			Vector3 destPos = destinationP;
			destPos.y = 0f;
			
			Vector3 pos = nowPos + dirction * hSpeed * deltaTime;
			float lhDis = Vector3.Distance(nowPos, pos);
			float ldDis = Vector3.Distance(nowPos, destPos);

			dy += vSpeed * deltaTime;

			bool xOver = false;
			// If this frame's horizontal step would reach or pass the target, the item lands
			// exactly on the target on the XZ plane.
			if (lhDis >= ldDis)
			{
				xOver = true;
				pos = destPos;
			}
			mTransform.LookAt(pos);

			bool yOver = false;
			if (dy <= destinationP.y)
			{
				yOver = true;
				dy = destinationP.y;
				mTransform.localRotation = Quaternion.identity;
			}

			pos.y = dy;
			mTransform.position = pos;

			// Arrival needs both the horizontal check and the vertical check; either one alone
			// leaves the motion running.
			if (xOver && yOver)
			{
				if (luaOnDone != null)
				{
					luaOnDone();
				}
				mEnable = false;
			}
		}

		public void Throw(float x, float y, float z, float speed = 10f, float hAc = 2f, float upSped = 10f,
			float upAc = 10f, ActionX onDone = null)
		{
			destinationP = new Vector3(x, y, z);
			dy = mTransform.position.y;
			dirction = destinationP - mTransform.position;
			dirction.Normalize();
			dirction.y = 0f;

			hSpeed = speed;
			hAcceleration = hAc;
			vSpeed = upSped;
			vAcceleration = upAc;

			luaOnDone = onDone;
			mEnable = true;
			logicType = 1;
		}

		public void ThrowBezier(Vector3 higPos, Vector3 endPos, float totalTme = 2f, float speed = 10f, float hAcc = 1f, ActionX onDone = null)
		{
			corners = new List<Vector3>() { mTransform.position, higPos, endPos };
			totalTime = totalTme;
			runTime = 0f;
			logicType = 2;
			hSpeed = speed;
			hAcceleration = hAcc;
			destinationP = endPos;
			mEnable = true;

			luaOnDone = onDone;
		}

		public override void Stop()
		{
			base.Stop();
			luaOnDone = null;
			mTransform.position = destinationP;
		}
	}
}
