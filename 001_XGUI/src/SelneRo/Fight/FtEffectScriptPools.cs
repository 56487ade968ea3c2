/*
 * Keeps shared static pools of effect script objects for reuse. Push kills and resets an effect,
 * stamps it to expire 40 seconds later and schedules CheckDispose through FightDelayCall; Pop
 * reuses the oldest pooled entry or creates one. Expired entries are disposed, and the scheduled
 * check is removed once the pool is empty.
 */
using System.Collections.Generic;
using SelneRo.Fight.Util;
using UnityEngine;
using SelneRo.Mapfting;

namespace SelneRo.Fight
{
    public class FtEffectScriptPools
    {
        public static ScriptPool<AloneEffect> alonePool = new ScriptPool<AloneEffect>();
        public static ScriptPool<BezierFlyEffect> flyPool = new ScriptPool<BezierFlyEffect>();
    }

    public class ScriptPool<T> where T : AloneEffect, new()
    {
        List<T> loops = new List<T>();
        private int checkId;

        public T Pop()
        {
            T result = default(T);
            if (loops.Count > 0)
            {
                result = loops[0];
                loops.RemoveAt(0);
            }
            else
            {
                result = new T();
            }
            // Cleared so a later Push of this effect is accepted again.
            result.inPool = false;
            return result;
        }

        private void CheckDispose()
        {
            for (int i = 0; i < loops.Count; i++)
            {
                if (Time.time > loops[i].disposeTime)
                {
                    loops[i].Dispose();
                    loops.RemoveAt(i);
                    i--;
                }
            }

            if (loops.Count == 0)
            {
                FightDelayCall.Delete(checkId);
                checkId = 0;
            }
        }

        public void Push(T effect)
        {
            if (effect == null)
            {
                return;
            }

            // inPool blocks a second Push of the same object from adding it twice.
            if (!effect.inPool)
            {
                effect.disposeTime = Time.time + 40;
                effect.Dead();
                effect.Reset();
                loops.Add(effect);
                effect.inPool = true;

                // A checkId of 0 means no check is scheduled, so only one is pending at a time.
                if (checkId == 0)
                {
                    checkId = FightDelayCall.DelayCall(CheckDispose, 1);
                }
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < loops.Count; i++)
            {
                loops[i].Dispose();
            }
            loops = new List<T>();

            if (checkId != 0)
            {
                FightDelayCall.Delete(checkId);
                checkId = 0;
            }
        }

    }
}
