using System;

namespace SelneRo.Fight.Util
{
    /// <summary>
    /// Timed calls on the fight clock (FtTime.time), ticked by FightProgram: DelayCall runs fun every
    /// delay seconds until Delete.
    /// </summary>
    public static class FightDelayCall
    {
        private static readonly FightCallUtil s_Calls = new FightCallUtil();

        public static int DelayCall(Action fun, float delay)
        {
            if (fun == null)
            {
                return 0;
            }
            float nextTime = FtTime.time + delay;
            return s_Calls.AddEvent((deltaTime, time) =>
            {
                if (time < nextTime)
                {
                    return;
                }
                nextTime = time + delay;
                fun();
            });
        }

        public static void Delete(int id)
        {
            s_Calls.Remove(id);
        }

        public static void Update(float time)
        {
            s_Calls.Update(0f, time);
        }
    }
}
