/*
 * Knocks an object back in two phases. BeatThrow splits a launch speed into horizontal and
 * vertical parts by angle. Update flies the object under gravity until it drops back to its launch
 * height, then slides it with friction until it stops and fires the callback.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{
	//挨打了  
	public class HitFlyMotion : BaseMotion
	{
		private Vector3 dirction;

		private float speedX;

		private float speedY;

		private float gravity = 9.8f;

		private float friction = 0.8f;

		private float oriY;

		private bool bhit;

		private ActionX moveFinish;

		public HitFlyMotion(Transform trans) : base(trans)
		{

		}

		public override void Update(float deltaTime,float time)
		{
			if (mEnable==false)
			{
				return;
			}

			Vector3 log = Vector3.zero;
			if (bhit==false)
			{
				 log = mTransform.position+dirction* deltaTime*speedX;
				speedY -= gravity * deltaTime;
				float y = log.y + speedY * deltaTime;
				// Landing is judged against the launch height recorded in BeatThrow, not against
				// the ground.
				if (y <= oriY)
				{
					y = oriY;
					bhit = true;
				}

				log.y = y;
			}
			else
			{
				// Friction applies per frame, not per second. With the defaults, speedX starts
				// near 1.06 and falls under 0.1 after 11 frames.
				speedX *= friction;
				if (speedX < 0.1f)
				{
					speedX = 0f;
					if (moveFinish != null)
					{
						moveFinish();
						moveFinish = null;
					}
					Stop();
				}
				
				log = mTransform.position + dirction * deltaTime * speedX;
			}
			
			mTransform.position = log;
		}

		public void BeatThrow(Vector3 dirc,float speedc=1.5f,float angle=45f,float grav=9.8f, ActionX actio = null)
		{
			Stop();

			moveFinish = actio;
			// The direction is used unnormalized, so its length scales the horizontal speed.
			dirction = dirc;
			speedX = Mathf.Cos(angle * Mathf.Deg2Rad)*speedc;
			speedY = Mathf.Sin(angle * Mathf.Deg2Rad)*speedc;
			gravity = grav;
			oriY = mTransform.position.y;
			mEnable = true;
			bhit = false;
		}

		public void BeatThrow(float dirx, float diry, float dirz, float speedc = 1.5f, float angle = 45f, float grav = 9.8f, ActionX actio=null)
		{
			Stop();
			dirction.x = dirx;
			dirction.y = diry;
			dirction.z = dirz;
			moveFinish = actio;
			speedX = Mathf.Cos(angle * Mathf.Deg2Rad) * speedc;
			speedY = Mathf.Sin(angle * Mathf.Deg2Rad) * speedc;
			gravity = grav;
			oriY = mTransform.position.y;
			mEnable = true;
			bhit = false;
		}

		public override void Stop()
		{
			base.Stop();
			bhit = false;
			mEnable = false;
			moveFinish = null;
		}
		
	}
}
