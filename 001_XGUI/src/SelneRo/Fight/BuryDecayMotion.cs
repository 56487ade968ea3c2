/*
 * Sinks an object into the ground. Bury sets a deadline and a point below the object, and each
 * Update eases the transform down until it is near that point or the deadline has passed.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{ 
	public class BuryDecayMotion : BaseMotion
	{
		private float marktime;

		public float buryTime = 3f;

		private Vector3 targetPos = Vector3.zero;

		public BuryDecayMotion(Transform trans) : base(trans)
		{

		}

		public override void Update(float deltaTime,float time)
		{
			if (mEnable == false)
			{
				return;
			}

			if (time >= marktime)
			{
				Stop();
				return;
			}

			if(Vector3.Distance(targetPos, mTransform.position)<0.2f)
			{
				mTransform.position = targetPos;
				Stop();
				return;
			}

			// Each frame this covers deltaTime/5 of the remaining gap, so over the default 3 s
			// about 55% of the drop is still left when the deadline ends it.
			mTransform.position = Vector3.Lerp(mTransform.position, targetPos, deltaTime / 5f);
		}

		public void Bury()
		{
			Stop();
			marktime = Util.FtTime.time + buryTime;

			var col = mTransform.gameObject.GetComponent<CapsuleCollider>();
			float height = 2f;
			if (col != null)
			{
				// A capsule of radius 0.5 sinks 3 units; without a capsule the object sinks 2.
				height = col.radius * 6f;
			}
			targetPos.x = mTransform.position.x;
			targetPos.y= mTransform.position.y - height;
			targetPos.z = mTransform.position.z;
		    mEnable = true;
		}
	}
}
