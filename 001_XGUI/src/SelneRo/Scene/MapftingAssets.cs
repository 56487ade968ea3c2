/*
 * Tracks asset loads for the fight scene and hands out pooled or newly loaded objects: HP bars,
 * floating fight text, preloaded effects, scene preload lists and a mirror scene object.
 * MapftLoadWait wraps one bundle load with its callback; MapftingAssets keeps HP bar waits per
 * entity key and in Update fires and removes each wait whose load is done. Other loads attach
 * their callbacks directly to the AssetManager loader. The component also lazily indexes the
 * scene's AutoJumpLinks by configCode for skill editor queries, and UnLoadAllPool empties its
 * listed pools and drops that index.
 */
using AssetManagement;
using System.Collections.Generic;
using UnityEngine;

namespace SelneRo.Scene
{
	public class MapftLoadWait
	{
		public static string NonExiste = "Non-existe";
		
		public int type;
		public string path;
		public string keys;

		private AssetInternalLoader loader = null;
		public ActionX<AssetInternalLoader> onComplete;

		/// <summary>
		/// No load starts when AssetUtility does not contain the name or the name is empty; loader
		/// then stays null, isDone reports true and CallFinish passes null to onComplete.
		/// </summary>
		public MapftLoadWait(string assetName, System.Type type)
		{
			path = assetName;
			if (AssetManagement.AssetUtility.Contains(assetName) && !string.IsNullOrEmpty(assetName))
			{
				loader = AssetManager.Instance.LoadBundleAsset(assetName, type);
			}
		}
		public void CallFinish()
		{
			if (onComplete != null)
			{
				onComplete(loader);
			}
		}

		public bool isDone()
		{

			if (loader == null)
			{
				return true;
			}
			return loader.IsDone();
		}

		/// <summary>
		/// Unlike isDone followed by CallFinish, a missing loader is replaced here by a placeholder
		/// loader named NonExiste before onComplete runs, and only when a callback is set.
		/// </summary>
		public bool CheckDone()
		{
			if (loader == null)
			{
				if (onComplete != null)
				{
					loader = new AssetManagement.AssetInternalLoader(NonExiste,typeof(GameObject));
					onComplete(loader);
				}
				return true;
			}
			if (loader.IsDone())
			{
				if (onComplete != null)
				{
					onComplete(loader);
				}
				return true;
			}
			return false;
		}
	}

	public class MapftingAssets : MonoBehaviour
	{
		public static MapftingAssets instance;

		private List<string> tempWait = new List<string>();
		/// <summary>
		/// Pools emptied on every UnLoadAllPool call; RoleEffect is added only when cleanRole is
		/// true.
		/// </summary>
		private List<string> unLoadPools = new List<string>() {
			GopManager.Empty, GopManager.Effect, GopManager.Avatar, GopManager.AvatarEffect, GopManager.HPBar
		};


		//------------------------------------------------------------------------------
		//缓存
		Dictionary<string/*EntityKey*/, MapftLoadWait> entityHPLoad = new Dictionary<string, MapftLoadWait>();

		//战斗浮空文本加载--------------
		private Dictionary<string, GameObject> ft_text_obj = new Dictionary<string, GameObject>();
		private AssetInternalLoader load_1v1mirror = null;
		private Dictionary<int, AutoJumpLinks> totalJumpLinks = null;


		void Awake()
		{
			instance = this;
		}
		void Update()
		{
			if (entityHPLoad.Count <= 0)
			{
				return;
			}
			tempWait.Clear();
			// Finished keys are gathered first and removed in a second loop, because removing from
			// a Dictionary while enumerating it throws.
			foreach (var item in entityHPLoad)
			{

				if (item.Value.isDone())
				{
					tempWait.Add(item.Key);
				}
			}
			for (int i = 0; i < tempWait.Count; i++)
			{
				MapftLoadWait wait = null;
				if (entityHPLoad.TryGetValue(tempWait[i], out wait))
				{
					wait.CallFinish();
					entityHPLoad.Remove(tempWait[i]);
				}
			}
			tempWait.Clear();
		}

		void OnDestroy()
		{
			entityHPLoad.Clear();
		}

		public void UnLoadAllPool(bool cleanRole = false)
		{
			GameObjectPool pool = null;
			for (int i = 0; i < unLoadPools.Count; i++)
			{
				pool = GopManager.Instance.Get(unLoadPools[i]);
				if(pool  != null)
					pool.UnloadAll();
			}
			if (cleanRole)
			{
				pool = GopManager.Instance.Get(GopManager.RoleEffect);
				if (pool != null)
				{
					pool.UnloadAll();
				}
			}
			RelaseJumplinks();
		}

		#region 玩家宠物血条飘字怪物魔物API
		/// <summary>
		/// Delivers a bar from the HPBar pool, or else from AssetCache, synchronously through
		/// complete; otherwise it queues a load that Update finishes. While a wait for entityKey is
		/// pending, further calls with that key do nothing and their complete is never invoked.
		/// </summary>
		public void GetEntityHPBar(string entityKey, string path, ActionXT complete)
		{
			GameObjectPool pool = GopManager.Instance.TryGet(GopManager.HPBar);
			if (pool == null)
			{
				return;
			}
			MapftLoadWait load;
			if (!entityHPLoad.TryGetValue(entityKey, out load))
			{

				GameObject bar = pool.Get(path);
				if (bar == null)
				{
					bar = AssetCache.InstantiateObject<GameObject>(path);
				}
				if (bar != null)
				{
					complete((bar).transform);
					return;
				}
				load = new MapftLoadWait(path, typeof(GameObject));
				load.onComplete = (AssetInternalLoader load1) =>
				{
					if (load1 != null && string.IsNullOrEmpty(load1.Error))
					{
						GameObject bar1 = load1.Instantiate<GameObject>();
						complete((bar1).transform);
					}
					else
					{
						// A null loader or a load error still calls complete, with null.
						complete(null);
					}
				};

				entityHPLoad.Add(entityKey, load);


			}
		}

		/// <summary>
		/// Dropping the wait means its callback never runs; the bundle load itself is left going.
		/// </summary>
		public void CancelHPLoad(string entityKey)
		{

			if (entityHPLoad.ContainsKey(entityKey))
			{
				entityHPLoad.Remove(entityKey);
			}
		}

		public void PushHP(string path, GameObject bar)
		{
			GopManager.Instance.Get(GopManager.HPBar).Release(bar, path);
		}
		#endregion

		#region  战斗浮空文本加载-----------------------------
		public void PreLoadFightText(string path)
		{
			if (ft_text_obj.ContainsKey(path)) { return; }
			// Each call for a path not yet in the dictionary starts another load; the entry only
			// appears once a load completes without error.
			AssetManager.Instance.LoadBundleAsset(path, typeof(GameObject)).
				onComplete = (AssetInternalLoader load2) =>
				{
					if (string.IsNullOrEmpty(load2.Error))
					{
						GameObject go = load2.GetRawObject<GameObject>();
						// Keyed by the requested path, so lookups with the same path hit.
						ft_text_obj[path] = go;
					}
				};
		}

		/// <summary>
		/// Returns a fresh instance of the cached prefab, or null on a first request, which starts
		/// the preload so a later call can succeed.
		/// </summary>
		public GameObject GetFtTextObj(string path)
		{
			GameObject textobj = null;
			GameObject orgin = null;
			if (ft_text_obj.TryGetValue(path, out orgin))
			{
				textobj = GameObject.Instantiate<GameObject>(orgin);
			}
			else
			{
				PreLoadFightText(path);
			}
			return textobj;
		}

		public void DisposeFtText()
		{
			foreach (var item in ft_text_obj)
			{
				AssetCache.DestroyAsset(item.Value.gameObject);
			}
			ft_text_obj.Clear();
		}
		#endregion

		#region  提前静态加载特效资源
		/// <summary>
		/// stype 1, 2 and 3 select the RoleEffect, Effect and Avatar pools; unless the pool already
		/// has preName, one instance is loaded and released into the pool so later Get calls can
		/// reuse it.
		/// </summary>
		public void PreLoadGameObject(int stype, string preName)
		{
			string type = string.Empty;
			if (stype == 1)
			{
				type = GopManager.RoleEffect;
			}
			else if (stype == 2)
			{
				type = GopManager.Effect;
			}
			else if (stype == 3)
			{
				type = GopManager.Avatar;
			}
			GameObjectPool pool = GopManager.Instance.TryGet(type);
			if (pool.ContainsKey(preName))
			{
				return;
			}
			AssetInternalLoader load = AssetManager.Instance.LoadBundleAsset(preName, typeof(GameObject));
			load.onComplete += (AssetInternalLoader load2) =>
			{
				if (string.IsNullOrEmpty(load2.Error))
				{
					var go = load2.Instantiate<GameObject>();
					pool.Release(go, preName);
				}
			};

		}

		/// <summary>
		/// assets is the caller's own list and shrinks as each load completes; onCompleteFun fires
		/// once it is empty, failed loads included, since those are only logged. A null or empty
		/// list completes at once.
		/// </summary>
		public void PreLoadMapAssets(List<string> assets, ActionX onCompleteFun)
		{
			if (assets == null || assets.Count == 0)
			{
				if (onCompleteFun != null) { onCompleteFun(); }
				return;
			}
			for (int i = 0; i < assets.Count; i++)
			{
				AssetManager.Instance.LoadBundleAsset(assets[i], typeof(GameObject)).
					onComplete = (AssetInternalLoader loader) =>
					{
						var ob = loader.GetRawObject<GameObject>();
						assets.Remove((string)loader.assetName);
						if (!string.IsNullOrEmpty(loader.Error))
						{
							Debug.Log(string.Format("预加载资源失败 {0} {1}", loader.assetName, loader.Error));
						}
						if (assets.Count == 0)
						{
							Debug.Log("scene preload assets done!");

							if (onCompleteFun != null) { onCompleteFun(); }
						}
					};
			}
		}
		#endregion


		/// <summary>
		/// Reuses a pooled or cached mirror when one is available; otherwise it starts a load and
		/// detaches the callback of any earlier pending load, so only the latest request receives
		/// an object.
		/// </summary>
		public void GetMirrorScence(string path, ActionX<GameObject> complete)
		{

			GameObject mirror = GopManager.Instance.TryGet(GopManager.MirrorScence).Get(path);
			if (mirror == null)
			{
				mirror = AssetCache.InstantiateObject<GameObject>(path);
			}
			if (mirror != null)
			{
				mirror.SetActive(true);
				complete(mirror);
				return;
			}

			if (load_1v1mirror != null) { load_1v1mirror.onComplete = null; }
			load_1v1mirror = AssetManager.Instance.LoadBundleAsset(path, typeof(GameObject));
			load_1v1mirror.onComplete = (AssetInternalLoader loader) =>
			{
				load_1v1mirror.onComplete = null;
				if (string.IsNullOrEmpty(loader.Error))
				{
					var go = loader.Instantiate<GameObject>();
					if (go != null)
					{
						complete(go);
					}
					GameObject.DontDestroyOnLoad(go);
				}
			};
		}

		/// <summary>
		/// Detaches the callback of any pending mirror load before returning the object to the
		/// MirrorScence pool.
		/// </summary>
		public void PushMirrorScence(string path, GameObject mirrorScence)
		{
			if (load_1v1mirror != null) { load_1v1mirror.onComplete = null; }
			load_1v1mirror = null;
			GopManager.Instance.Get(GopManager.MirrorScence).Release(mirrorScence, path);
		}

		#region EditorSkill 技能编辑器
		/// <summary>
		/// Returns the x of the position AutoJumpLinks.BezierTime gives for curTime out of
		/// totalTime, with y and z through the out parameters; all three are 0 when no link has
		/// that key.
		/// </summary>
		public float BezierTime(int solekey, float curTime, float totalTime, out float y, out float z)
		{
			AutoJumpLinks line = GetJumpLink(solekey);
			z = 0; y = 0;
			if (line != null)
			{
				var pos = line.BezierTime(curTime, totalTime);
				y = pos.y;
				z = pos.z;
				return pos.x;
			}
			return 0;
		}

		public List<Vector3> GetJumpPosList(int solekey)
		{
			AutoJumpLinks line = GetJumpLink(solekey);
			if (line != null)
			{
				return line.GetPosList();
			}
			return null;
		}

		public Vector3 GetTargetPos(int solekey)
		{
			AutoJumpLinks line = GetJumpLink(solekey);
			if (line != null && line.end != null)
			{
				return line.end.position;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// The index is built on the first call from every active AutoJumpLinks in the loaded
		/// scenes; on a duplicate configCode the error is logged and the later object replaces the
		/// earlier one.
		/// </summary>
		public AutoJumpLinks GetJumpLink(int solekey)
		{
			AutoJumpLinks line = null;
			if (totalJumpLinks == null)
			{
				totalJumpLinks = new Dictionary<int, AutoJumpLinks>();
				foreach (AutoJumpLinks item in GameObject.FindObjectsOfType(typeof(AutoJumpLinks)))
				{
					if (totalJumpLinks.ContainsKey(item.configCode))
					{
						totalJumpLinks.TryGetValue(item.configCode, out line);
						Debug.LogError("跳跃点configCode重复 " + item.configCode+"  "+item.gameObject.name + " and " + line.gameObject.name);
						totalJumpLinks.Remove(item.configCode);
					}
					totalJumpLinks.Add(item.configCode, item);
				}
			}
			totalJumpLinks.TryGetValue(solekey, out line);
			if (line != null)
			{
				line.GetPosList();
			}
			return line;
		}

		/// <summary>
		/// Setting the field to null makes the next GetJumpLink scan the scene again.
		/// </summary>
		public void RelaseJumplinks()
		{
			if (totalJumpLinks != null)
			{
				totalJumpLinks.Clear();
			}
			totalJumpLinks = null;
		}
		#endregion
	}

} //end namespace SelneRo.Scene
