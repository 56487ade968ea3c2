using System;

namespace TinyGame
{
    /// <summary>
    /// A timed entry (an extra velocity or an extra action) that counts down from its duration. counterNormalize falls
    /// from 1 to 0 over the duration. A negative duration lasts until the entry is removed.
    /// </summary>
    public class ExtraControl
    {
        public float duration;
        public float counter;
        public float counterNormalize = 1f;
        public Action onComplete;
        protected bool m_onBeginTrigger = true;
        protected bool m_onCompleteTrigger = true;

        public ExtraControl(float duration)
        {
            Init(duration);
        }

        public void Init(float duration)
        {
            this.duration = duration;
            Reset();
        }

        public virtual void Reset()
        {
            counter = duration;
            counterNormalize = 1f;
            m_onBeginTrigger = true;
            m_onCompleteTrigger = true;
        }

        public bool IsValid()
        {
            return duration < 0f || counter > 0f;
        }

        public virtual void Update(float deltaTime)
        {
            if (duration < 0f)
            {
                return;
            }
            counter -= deltaTime;
            counterNormalize = duration > 0f ? Math.Max(0f, Math.Min(1f, counter / duration)) : 0f;
        }

        public virtual void OnBegin()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnComplete()
        {
        }
    }
}
