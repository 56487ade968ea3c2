/*
 * Owns a single root GameObject that survives scene loads and holds the container transforms for
 * entities, effects, buffs and their pooled dead copies. The instance getter builds it on first
 * use, and the constructor adds MapftingAssets to the root, whose Awake sets
 * MapftingAssets.instance. AwakeFight creates the FightProgram child and the effect and buff
 * containers, and AwakeEntity creates the entity containers, so the matching getters return null
 * until those methods have run. The follower container and, if still missing, the buff container
 * are instead built on demand by their getters.
 */
using UnityEngine;
using SelneRo.Scene;
using SelneRo.Fight;

namespace SelneRo.Mapfting
{
	public class MapFtingPro
	{

		static MapFtingPro _instance = null;
		/// <summary>
		/// The first read constructs the instance, which creates the root GameObject as a side
		/// effect.
		/// </summary>
		public static MapFtingPro instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MapFtingPro();
				}
				return _instance;
			}
		}

		private Transform mtransfrom;
		private Transform mentityParent;
		private Transform poolentityParent;
		private Transform mEffectParent;
		private Transform mEffectDead;
		private Transform mBuffParent;
		private Transform mBuffDead;

		//负责场景的加载
		public MapFtingPro()
		{
			GameObject objroot = new GameObject("MapFtingPro");
			mtransfrom = objroot.GetComponent<Transform>();
			MapftingAssets edoload = objroot.AddComponent<MapftingAssets>();
			// Keeps the root, and every container later parented under it, alive when Unity loads
			// another scene.
			GameObject.DontDestroyOnLoad(objroot);
		}

		public FightProgram fightProgram;
		public void AwakeFight()
		{
			// 战斗客户端程序
			GameObject go = new GameObject("FightProgram");
			fightProgram = go.AddComponent<FightProgram>();
			go.transform.SetParentOEx(mtransfrom);

			GameObject objEffect = new GameObject("Effects");
			mEffectParent = objEffect.GetComponent<Transform>();
			mEffectParent.SetParentOEx(mtransfrom);
			GameObject objDeadEffect = new GameObject("DeadEfct");
			mEffectDead = objDeadEffect.GetComponent<Transform>();
			mEffectDead.SetParentOEx(mtransfrom);

			GameObject objBuf = new GameObject("Buffes");
			mBuffParent = objBuf.GetComponent<Transform>();
			mBuffParent.SetParentOEx(mtransfrom);
			GameObject objDeadBuff = new GameObject("DeadBff");
			mBuffDead = objDeadBuff.GetComponent<Transform>();
			mBuffDead.SetParentOEx(mtransfrom);

			// Called only after the effect and buff containers are parented, so their getters
			// already return non-null values while it runs.
			fightProgram.AwakeUpdate();


			// 屏蔽实体和实体碰撞；屏蔽实体和默认层、水面层的碰撞
			int entityL = LayerMask.NameToLayer("Entity");
			int defaultL = UnityEngine.LayerMask.NameToLayer("Default");
			int waterL = LayerMask.NameToLayer("WaterSurface");
			UnityEngine.Physics.IgnoreLayerCollision(entityL, entityL);
			UnityEngine.Physics.IgnoreLayerCollision(entityL, defaultL);
			UnityEngine.Physics.IgnoreLayerCollision(entityL, waterL);

			// RoleEffect pool entries get a lifeTimeLength of 300, fifteen times the 20 given to
			// the Effect and Avatar pools.
			GopManager.Instance.TryGet(GopManager.RoleEffect).lifeTimeLength = 300f;
			GopManager.Instance.TryGet(GopManager.Effect).lifeTimeLength = 20f;
			GopManager.Instance.TryGet(GopManager.Avatar).lifeTimeLength = 20f;

		}

		public void AwakeEntity()
		{

			// 显示实体
			GameObject objEntity = new GameObject("Entities");
			mentityParent = objEntity.GetComponent<Transform>();
			mentityParent.SetParentOEx(mtransfrom);

			GameObject objPoolEntity = new GameObject("DeadEty");
			poolentityParent = objPoolEntity.GetComponent<Transform>();
			poolentityParent.SetParentOEx(mtransfrom);

		}

		private Transform       mentityFlloPartParent;

		public Transform entityFllowPart
		{
			get
			{
				// Built on first read, so followers can be parented without AwakeFight or
				// AwakeEntity having run.
				if (mentityFlloPartParent == null)
				{
					GameObject fliiParentEntity = new GameObject("EntityFllows");
					mentityFlloPartParent = fliiParentEntity.GetComponent<Transform>();
					mentityFlloPartParent.SetParentOEx(mtransfrom);
				}
				return mentityFlloPartParent;
			}
		}

		public Transform entityParent
		{
			get
			{
				return mentityParent;
			}
		}

		public Transform              entityDead
		{
			get
			{
				return poolentityParent;
			}
		}



		public Transform effectParent
		{
			get
			{
				return mEffectParent;
			}
		}
		public Transform             effectDead
		{
			get
			{
				return mEffectDead;
			}
		}

		public Transform             buffParent
		{
			get
			{
				// Normally set by AwakeFight; if read before that, this getter builds its own
				// container, named in lower case, and later reads return that one.
				if (mBuffParent == null)
				{
					GameObject objBuf = new GameObject("buffes");
					mBuffParent = objBuf.GetComponent<Transform>();
					mBuffParent.SetParentOEx(mtransfrom);
				}
				return mBuffParent;
			}
		}
		public Transform             buffDead
		{
			get
			{
				return mBuffDead;
			}
		}
	}
}
