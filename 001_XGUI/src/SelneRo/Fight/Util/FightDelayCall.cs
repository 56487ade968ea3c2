using System;
using System.Collections.Generic;

namespace SelneRo.Fight.Util
{
    /// <summary>
    /// Timed calls on the fight clock (FtTime.time), ticked by FightProgram: DelayCall runs fun every
    /// delay seconds until Delete.
    /// </summary>
    public static class FightDelayCall
    {
        private class DelayItem
        {
            public int id;
            public Action fun;
            public float delay;
            public float nextTime;
        }

        private static readonly List<DelayItem> s_Items = new List<DelayItem>();
        private static int s_LastId;

        public static int DelayCall(Action fun, float delay)
        {
            if (fun == null)
            {
                return 0;
            }
            s_LastId++;
            if (s_LastId <= 0)
            {
                s_LastId = 1;
            }
            s_Items.Add(new DelayItem { id = s_LastId, fun = fun, delay = delay, nextTime = FtTime.time + delay });
            return s_LastId;
        }

        public static void Delete(int id)
        {
            for (int i = 0; i < s_Items.Count; i++)
            {
                if (s_Items[i].id == id)
                {
                    s_Items[i].fun = null;
                }
            }
        }

        public static void Update(float time)
        {
            int count = s_Items.Count;
            for (int i = 0; i < count; i++)
            {
                DelayItem item = s_Items[i];
                if (item.fun == null || time < item.nextTime)
                {
                    continue;
                }
                item.nextTime = time + item.delay;
                item.fun();
            }
            s_Items.RemoveAll(item => item.fun == null);
        }
    }
}
