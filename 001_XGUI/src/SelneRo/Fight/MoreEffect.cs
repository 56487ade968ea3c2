/*
 * Holds many pooled AloneEffect instances for one owner and lets callers, Lua among them, address
 * each by an integer id. LoadRes pops an effect from the shared pool, files it under the next id
 * and starts its load; the other methods look the id up and forward to the effect, doing nothing
 * for an unknown id. ReleaseRes and Reset return effects to the pool, Dead leaves them filed, and
 * Dispose destroys them outright.
 */
using System.Collections.Generic;
using SelneRo.Mapfting;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Profiling;
using SelneRo;
using UWA;
using UnityEngine;

namespace SelneRo.Fight
{
    /// <summary>
    /// 多创建一次特效
    /// </summary>
    public class MoreEffect
    {
        private Dictionary<int, AloneEffect> totalRes;
        /// <summary>
        /// Last issued id; it only grows, and Reset and Dispose do not rewind it, so ids stay
        /// unique for the life of this object.
        /// </summary>
        private int id;
        public int belongType = -1;
        public Action<int> loadFunLua;

        public MoreEffect()
        {
            totalRes = new Dictionary<int, AloneEffect>();
        }
        public void InitByLua(int belType)
        {
            // Applies to effects loaded after this call; ones already loaded keep their type.
            this.belongType = belType;
        }

        public int LoadRes(string path, Transform parent)
        {
            id++;
            // Pop reuses the oldest pooled effect or creates a new one.
            AloneEffect effect = FtEffectScriptPools.alonePool.Pop();
            // Set before LoadRes so the load already sees this owner's type.
            effect.belongType = this.belongType;
            totalRes.Add(id, effect);
            effect.id = id;
            // The wrapper reads loadFunLua when the effect reports, so a callback set or cleared
            // later still applies; it passes the effect's own id.
            effect.loadFunLua = () =>
            {
                if (loadFunLua != null)
                {
                    loadFunLua(effect.id);
                }
            };
            effect.LoadRes(path, parent);
            return id;
        }

        public void ReleaseRes(int id)
        {
            AloneEffect effect = null;
            // Unknown or already released ids are ignored.
            if (totalRes.TryGetValue(id, out effect))
            {
                FtEffectScriptPools.alonePool.Push(effect);
                totalRes.Remove(id);
            }
        }

        protected AloneEffect GetRes(int id)
        {
            AloneEffect effect = null;
            if (totalRes.TryGetValue(id, out effect))
            {
                return effect;
            }
            return null;
        }

        public Transform GetTransform(int id)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                // Null for an unknown id.
                return effect.transfrom;
            }
            return null;
        }

        public void SetParent(int id, Transform parent)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.transfrom.SetParentOEx(parent);
            }
        }

        public void SetActive(int id, bool visible)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.transfrom.gameObject.SetActive(visible);
            }
        }

        /// <summary>
        /// Returns x and writes y and z; an unknown id yields all zeros.
        /// </summary>
        public float GetPosition(int id, out float y, out float z)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                return effect.GetPosition(out y, out z);
            }
            y = 0;
            z = 0;
            return 0f;
        }

        public void SetPosition(int id, float x, float y, float z, bool isLocal = false)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.SetPosition(x, y, z, isLocal);
            }
        }

        /// <summary>
        /// Same pattern for a quaternion: x returned, y, z and w written, zeros for an unknown id.
        /// </summary>
        public float GetRotation(int id, out float y, out float z, out float w)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                return effect.GetRotation(out y, out z, out w);
            }
            y = 0; z = 0; w = 0;
            return 0;
        }

        public float EulerAnglesY(int id)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                return effect.EulerAnglesY();
            }
            return 0f;
        }

        //得到朝向
        public float GetForward(int id, out float y, out float z)
        {
            // Forward direction in the same pattern: x returned, y and z written, zeros for an
            // unknown id.
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                return effect.GetForward(out y, out z);
            }
            y = 0;
            z = 0;
            return 0;
        }

        public void SetRotation(int id, float x, float y, float z, float w, bool isLocal = false)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.SetRotation(x, y, z, w, isLocal);
            }
        }

        public void SlerpRotation(int id, float x, float y, float z, float w, float speed)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.SlerpRotation(x, y, z, w, speed);
            }
        }

        public void LookAt(int id, float x, float y, float z, bool isLocal = true)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.LookAt(x, y, z, isLocal);
            }
        }

        public void LookAtDir(int id, float x, float y, float z)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.LookAtDir(x, y, z);
            }
        }

        public void LookAtForward(int id)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.LookAtForward();
            }
        }

        public void SetScale(int id, float x, float y, float z)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.SetScale(x, y, z);
            }
        }

        public void OffSetPos(int id, float x, float y, float z)
        {
            AloneEffect effect = GetRes(id);
            if (effect != null)
            {
                effect.OffSetPos(x, y, z);
            }
        }

        public void Reset()
        {
            // Clears the callback, then returns every effect to the pool, where it is killed,
            // reset and later disposed if unused.
            loadFunLua = null;
            foreach (var item in totalRes)
            {
                FtEffectScriptPools.alonePool.Push(item.Value);
            }
            totalRes.Clear();
        }

        /// <summary>
        ///  等同dead
        /// </summary>
        public void Dead()
        {
            // Calls Dead on each effect but keeps them in the map, so their ids stay valid for
            // later release.
            foreach (var item in totalRes)
            {
                item.Value.Dead();
            }
        }

        public void Dispose()
        {
            loadFunLua = null;
            foreach (var item in totalRes)
            {
                // Disposes directly without returning the effects to the pool.
                item.Value.Dispose();
            }
            totalRes.Clear();
        }

    }
}
