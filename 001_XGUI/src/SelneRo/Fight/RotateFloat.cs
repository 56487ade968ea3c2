/*
 * Spins a transform about axis at speedRate degrees per second once Play enables it; Play also
 * records the starting time and height.
 */
using UnityEngine;
using SelneRo.Fight.Util;

namespace SelneRo.Fight
{
	//旋转飘浮
	public class RotateFloat : BaseMotion
	{
		float mTime = 0f;
		float oldY = 0f;

		public Vector3 axis = new Vector3(0f,1f,0f);
		public float speedRate = 100f;

		public float radiusFloat = 2f;

		public float offsetY = 1f;

		public float smooth = 0.1f;

		public RotateFloat(Transform trasn) : base(trasn)
		{

		}

		public void Play()
		{
			mEnable = true;
			mTime = Time.time;
			oldY = mTransform.position.y;
		}

		public override void Update(float deltaTime,float time)
		{
			if (mEnable == false)
			{
				return;
			}

			mTransform.Rotate(axis* deltaTime* speedRate);
		}

		
		private void UpdateUpDown()
		{
			mTime += Time.smoothDeltaTime* smooth; 
			Vector3 po = mTransform.position;
			// The height oscillates between offsetY minus radiusFloat and offsetY plus radiusFloat
			// above the recorded height; with the defaults that is from 1 below to 3 above.
			float ddy = oldY + Mathf.Cos(mTime) * radiusFloat + offsetY;
			mTransform.localPosition = new Vector3(po.x, ddy, po.z); 
		}
	}
	
}
