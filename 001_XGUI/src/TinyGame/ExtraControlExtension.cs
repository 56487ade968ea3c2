using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// The timed extra actions and extra velocities of each owner, by action type and by velocity key.
    /// An action begins at its first update, steps while valid, and completes and goes once its time is out.
    /// Several velocities may stand under one key unless the newest covers the others.
    /// </summary>
    public static class ExtraControlExtension
    {
        private static readonly ConditionalWeakTable<IActionControl, Dictionary<int, ExtraAction>> s_Actions =
            new ConditionalWeakTable<IActionControl, Dictionary<int, ExtraAction>>();
        private static readonly ConditionalWeakTable<INumericalControl, Dictionary<string, List<ExtraVelocity>>> s_Velocities =
            new ConditionalWeakTable<INumericalControl, Dictionary<string, List<ExtraVelocity>>>();

        /// <summary>
        /// Adds an action of the type, or hands back the one that runs already; replace puts a new one in its place.
        /// </summary>
        public static ExtraAction ExtraActionMapAdd(this IActionControl target, int actionType, float duration, bool replace = false)
        {
            Dictionary<int, ExtraAction> map = s_Actions.GetOrCreateValue(target);
            if (map.TryGetValue(actionType, out ExtraAction action))
            {
                if (!replace)
                {
                    return action;
                }
                map.Remove(actionType);
            }
            action = new ExtraAction(actionType, duration);
            action.target = target;
            map[actionType] = action;
            return action;
        }

        public static void ExtraActionMapRemove(this IActionControl target, int actionType, bool notify)
        {
            if (!s_Actions.TryGetValue(target, out Dictionary<int, ExtraAction> map) || !map.TryGetValue(actionType, out ExtraAction action))
            {
                return;
            }
            map.Remove(actionType);
            if (notify)
            {
                target.OnActionControlRemove(action);
            }
        }

        public static ExtraAction GetExtraActionMap(this IActionControl target, int actionType)
        {
            if (s_Actions.TryGetValue(target, out Dictionary<int, ExtraAction> map) && map.TryGetValue(actionType, out ExtraAction action))
            {
                return action;
            }
            return null;
        }

        public static bool ExtraActionMapExist(this IActionControl target, int actionType)
        {
            return GetExtraActionMap(target, actionType) != null;
        }

        public static void UpdateExtraAction(this IActionControl target, float deltaTime)
        {
            if (!s_Actions.TryGetValue(target, out Dictionary<int, ExtraAction> map))
            {
                return;
            }
            foreach (ExtraAction action in new List<ExtraAction>(map.Values))
            {
                if (!map.TryGetValue(action.actionType, out ExtraAction current) || current != action)
                {
                    continue;
                }
                action.OnBegin();
                action.Update(deltaTime);
                action.OnUpdate();
                if (!action.IsValid())
                {
                    if (map.TryGetValue(action.actionType, out current) && current == action)
                    {
                        map.Remove(action.actionType);
                    }
                    action.OnComplete();
                }
            }
        }

        public static void UnregisterExtraActionMap(this IActionControl target)
        {
            s_Actions.Remove(target);
        }

        /// <summary>
        /// Adds a velocity under the key for the duration; coverJumpVelocity drops the ones already under the key.
        /// damp: -1 fades with the time left, 0 keeps the force, above 0 decays it by damp per second.
        /// </summary>
        public static ExtraVelocity ExtraVelocityMapAdd(this INumericalControl target, string key, Vector2 force, float duration, float damp = 0f, bool coverJumpVelocity = false)
        {
            Dictionary<string, List<ExtraVelocity>> map = s_Velocities.GetOrCreateValue(target);
            if (!map.TryGetValue(key, out List<ExtraVelocity> list))
            {
                list = new List<ExtraVelocity>();
                map[key] = list;
            }
            if (coverJumpVelocity)
            {
                list.Clear();
            }
            ExtraVelocity velocity = new ExtraVelocity(force, duration, damp);
            list.Add(velocity);
            return velocity;
        }

        public static void ExtendVelocityMapRemove(this INumericalControl target, string key)
        {
            if (s_Velocities.TryGetValue(target, out Dictionary<string, List<ExtraVelocity>> map))
            {
                map.Remove(key);
            }
        }

        public static bool ExtendVelocityMapExist(this INumericalControl target, string key)
        {
            if (!s_Velocities.TryGetValue(target, out Dictionary<string, List<ExtraVelocity>> map) || !map.TryGetValue(key, out List<ExtraVelocity> list))
            {
                return false;
            }
            return list.Exists(v => v.IsValid());
        }

        /// <summary>
        /// Steps every velocity by deltaTime, drops the ones whose time is out, and returns the sum of the rest.
        /// </summary>
        public static Vector2 UpdateExtraVelocity(this INumericalControl target, float deltaTime)
        {
            Vector2 sum = Vector2.zero;
            if (!s_Velocities.TryGetValue(target, out Dictionary<string, List<ExtraVelocity>> map))
            {
                return sum;
            }
            foreach (List<ExtraVelocity> list in map.Values)
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    ExtraVelocity velocity = list[i];
                    velocity.Update(deltaTime);
                    if (!velocity.IsValid())
                    {
                        list.RemoveAt(i);
                        continue;
                    }
                    sum += velocity.velocity;
                }
            }
            return sum;
        }

        public static void UnregisterExtraVelocity(this INumericalControl target)
        {
            if (s_Velocities.TryGetValue(target, out Dictionary<string, List<ExtraVelocity>> map))
            {
                map.Clear();
            }
        }

        public static void UnregisterExtraVelocityMap(this INumericalControl target)
        {
            s_Velocities.Remove(target);
        }
    }
}
