/*
 * Static helpers for the block classes. They find a block's Heap and Tail markers, join blocks end
 * to start, and link a block to its root. They also test whether a world point lies inside the
 * manager camera's viewport and collect objects by layer. The rest pack parameters into Lua tables
 * and dispatch them as events through the Lua environment's global Dispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace TinyGame
{
    public static class TBlockUtility
    {
        public static string floorLayerName = "Floor";
        public static string luaModuleName = "TinyGameModule";

        /// <summary>
        /// Bit mask with only the Floor layer set, usable in physics queries.
        /// </summary>
        public static LayerMask FloorLayer { get { return 1 << LayerMask.NameToLayer(floorLayerName); } }

        public static List<GameObject> GetFloor(Transform block)
        {
            return GetGameObjectInLayer(block, LayerMask.NameToLayer(floorLayerName));
        }

        /// <summary>
        /// Collects the given transform and every descendant on the layer, depth first, with
        /// descendants added before their parent.
        /// </summary>
        public static List<GameObject> GetGameObjectInLayer(Transform trans, int layer)
        {
            List<GameObject> gobjs = new List<GameObject>();
            GetGameObjectInLayer_Recursion(trans, layer, gobjs);

            return gobjs;
        }


        /// <summary>
        /// Transform.Find with a plain name searches direct children only.
        /// </summary>
        public static Transform Block_GetHeap(Transform block)
        {
            return block.Find("Heap");
        }

        public static Transform Block_GetTail(Transform block)
        {
            return block.Find("Tail");
        }

        /// <summary>
        /// Moves block2 so its Heap lands on block1's Tail. This holds when block2 is unrotated and
        /// unscaled, so that the Heap's localPosition equals its world offset. Example: Tail at x
        /// 20 and Heap local x -5 put block2 at x 25, with its Heap at x 20.
        /// </summary>
        public static void Block_Connect(Transform block1, Transform block2, bool setAsLastSibling = true)
        {
            if (setAsLastSibling)
            {
                block2.transform.SetAsLastSibling();
            }
            Transform heap = Block_GetHeap(block2.transform);
            //-heap.localPosition是为了修正自身Block的偏差
            block2.transform.position = (Block_GetTail(block1).position - heap.localPosition);
        }

        private static void GetGameObjectInLayer_Recursion(Transform trans, int layer, List<GameObject> gobjs)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                GetGameObjectInLayer_Recursion(trans.GetChild(i), layer, gobjs);
            }
            if (trans.gameObject.layer == layer)
            {
                gobjs.Add(trans.gameObject);
            }
        }

        /// <summary>
        /// Returns null for objects without a TBlock, and callers skip those. Otherwise it sets
        /// blockRoot, which is what makes TBlock.IsValid true.
        /// </summary>
        public static TBlock SetupBlock(GameObject blockGobj, TBlockRoot root)
        {
            TBlock block = blockGobj.GetComponent<TBlock>();
            if (!block) return null;
            block.blockRoot = root;
            return block;
        }

        /// <summary>
        /// Viewport x runs from 0 to 1 across the screen. offset widens the accepted band on both
        /// sides: offset 0.1 accepts -0.1 to 1.1, and a negative offset narrows it. Returns false
        /// when there is no manager or camera.
        /// </summary>
        public static bool InSightHorizontal(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (0 <= viewportPoint.x + offset && viewportPoint.x - offset <= 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks one side only, so any point to the right of the screen also passes.
        /// </summary>
        public static bool InSightLeft(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (0 <= viewportPoint.x + offset)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks one side only, so any point to the left of the screen also passes.
        /// </summary>
        public static bool InSightRight(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (viewportPoint.x - offset <= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test on viewport y, where 0 is the bottom edge and 1 the top.
        /// </summary>
        public static bool InSightVertical(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (0 <= viewportPoint.y + offset && viewportPoint.y - offset <= 1)
            {
                return true;
            }
            return false;
        }

        public static bool InSightBottom(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (0 <= viewportPoint.y + offset)
            {
                return true;
            }
            return false;
        }

        public static bool InSightTop(Vector3 position, float offset = 0)
        {
            if (!TinyGameManager.instance) return false;
            Camera camera = TinyGameManager.instance.Camera;
            if (!camera) return false;
            Vector3 viewportPoint = camera.WorldToViewportPoint(position);
            if (viewportPoint.y - offset <= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses zero offset on both axes and ignores viewport z, so depth is not tested.
        /// </summary>
        public static bool InSight(Vector3 position)
        {
            return InSightHorizontal(position) && InSightVertical(position);
        }

        /// <summary>
        /// Gives a null table and false when no Lua environment exists; otherwise it makes a fresh
        /// empty table.
        /// </summary>
        public static bool GetTable(out LuaTable table)
        {
            table = null;
            if (LuaEnvironment.Instance == null) return false;

            table = LuaEnvironment.Instance.LuaEnv.NewTable();
            return true;
        }

        /// <summary>
        /// Returns null when the Lua environment is missing, and SendLuaEvent then returns early
        /// for the same reason.
        /// </summary>
        public static LuaTable SetupLuaEventParam(int eventType, string eventParam)
        {
            LuaTable param = null;
            if (GetTable(out param))
            {
                param.Set("eventType", eventType);
                param.Set("eventParam", eventParam);
            }
            return param;
        }

        public static LuaTable SetupLuaEventParam(int eventType, string eventParam, TEntity entity)
        {
            LuaTable param = null;
            if (GetTable(out param))
            {
                param.Set("eventType", eventType);
                param.Set("eventParam", eventParam);
                param.Set("entity", entity);
            }
            return param;
        }

        /// <summary>
        /// Looks up EventDefine.&lt;eventName&gt; as the numeric event id and calls the global
        /// Dispatcher.dispatchEvent with (id, table, nil). A missing dispatcher or a Lua error is
        /// logged, not thrown.
        /// </summary>
        public static void SendLuaEvent(LuaTable luaTable = null, string eventName = "TINYGAME_CS_CALL_LUA")
        {
            if (LuaEnvironment.Instance == null) { return; }
            int eventID = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<int>(string.Format("EventDefine.{0}", eventName));
            var function = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<LuaFunction>("Dispatcher.dispatchEvent");
            if (function != null)
            {
                try
                {
                    function.Call(eventID, luaTable, null);
                }
                catch (System.Exception ex)
                {
                    XLogger.ERROR(string.Format("XSInterfaceImpl::DoLuaAction {0}:dispatchEvent  {1}", luaModuleName, ex.ToString()));
                }
            }
            else
            {
                XLogger.ERROR(string.Format("XSInterfaceImpl::CallEntityFunction {0}:dispatchEvent is null", luaModuleName));
            }
        }

        public static void SendLuaEvent(int eventType, string eventParam, string eventName = "TINYGAME_CS_CALL_LUA")
        {
            SendLuaEvent(SetupLuaEventParam(eventType, eventParam), eventName);
        }

        public static void SendLuaEvent(int eventType, string eventParam, TEntity entity, string eventName = "TINYGAME_CS_CALL_LUA")
        {
            SendLuaEvent(SetupLuaEventParam(eventType, eventParam, entity), eventName);
        }
    }

}
