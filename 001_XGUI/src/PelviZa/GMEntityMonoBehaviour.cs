/*
 * Forwards Unity's CharacterController collision callback to the optional onControllerColliderHit
 * delegate, and clears that delegate when the object is destroyed so it no longer holds its
 * targets.
 */
using UnityEngine;
using System;

namespace PelviZa
{
	public class GMEntityMonoBehaviour : MonoBehaviour
	{
		public float jumpPower = 4;
		public float jumpTime = 1;

		/// <summary>
		/// 这样写不太好，无论有没有注册都会通知上层，但是为了效率值，早时间不考
		/// 虑这方面的问题，先这样写。
		/// </summary>
		public Action<ControllerColliderHit> onControllerColliderHit;
		public Action<Collider> onControllerColliderTriggerEnter;
		
		void OnControllerColliderHit(ControllerColliderHit hit)
		{
			if(onControllerColliderHit != null)
			{
				onControllerColliderHit(hit);
			}
		}
		
		void OnDestroy()
		{
			onControllerColliderHit = null;
		}
	}
}
