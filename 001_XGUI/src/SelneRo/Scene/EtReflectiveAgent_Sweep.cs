/*
 * Drives a timed sweep on a material through the Multiple and Baseline values. OnReflective picks
 * a timeline by index, copies timing data in Setup and starts the sweep, and Update advances it
 * each frame. PlayHitWither looks up base values for the current index and starts a hit pulse,
 * which Update ramps separately from the sweep. CanelReflective zeroes both values, and Reset also
 * drops the copied timing data and the renderer.
 */
using UnityEngine;

namespace SelneRo.Scene
{
    /// <summary>
    /// 反光管理器，地表，古井
    /// </summary>
    public partial class EtReflectiveAgent
    {
        // 古井打击时间0.3

        TimeInfoL _TimeInfoL = null;

        public SkinnedMeshRenderer renderer = null;

        float _HitWitherTimer = 0f;    // 打击时间

        string _MaterialParam = "_Multiple";
   
        int _Index = 0;

        TimeL _TimeL = null;

        /// <summary>
        /// Setup reads renderer, so renderer must be set first. It copies the timing set chosen by
        /// _Wither into _TimeInfoL, reusing the instance if one already exists.
        /// </summary>
        void Setup()
        {
            materia = renderer.material;

            // 拷贝数据
            if (_TimeInfoL == null)
                _TimeInfoL = new TimeInfoL();

            if (!_Wither)
            {
                _TimeInfoL.copy(MgrTimeInfoL.TimeInfoW);
            }
            else
            {
                _TimeInfoL.copy(MgrTimeInfoL.TimeInfoH);
            }
        }

        public void Update(float dt, float diff)
        {
            if (_StartHit)
            {
                // Below 0.2, Multiple follows progress, which grows by dt/_HitWitherTimer. After
                // that, progress grows ten times slower and Multiple = 1 + (p - 0.2)/20, which
                // stays between 1 and about 1.04. For example, with time 0.3 and dt 0.03, progress
                // gains 0.1 per frame, then 0.01 per frame.
                if (_Progress <= 0.2f)
                {
                    Multiple = _Progress;
                    _Progress += dt / _HitWitherTimer;
                    _Progress = Mathf.Clamp01(_Progress);
                }
                else
                {
                    Multiple = 1 + (_Progress - 0.2f) / 20;
                    _Progress += 0.1f * dt / _HitWitherTimer;
                    _Progress = Mathf.Clamp01(_Progress);
                }

                // Reaching 0.98 ends the pulse and resets progress and Multiple; without this
                // check the clamp would hold progress at 1 with the pulse still running.
                if (_Progress >= 0.98f)
                {
                    _StartHit = false;
                    _Progress = 0f;
                    Multiple = 0f;
                }
            } 

            // Baseline is cur/total plus diff, capped at 1. For example, total 2, cur 1 and diff
            // 0.3 give 0.8. Once cur passes total, the sweep stops and both values are zeroed.
            if(!_SkipUpdate && _Start)
            {
                if (cur <= total)
                {
                    cur += dt;
                    float k = cur / total;
                    Baseline = Mathf.Min(k + diff, 1.0f);
                }
                else
                {
                    cur = 0f;
                    _Start = false;
                    Baseline = 0f;
                    Multiple = 0f;

                    if (_SkipUpdate)
                        _MaterialSkip = false;
                }
            }
        }

        public void PlayHitWither(float multipe = 0.5f, float time = 0.3f)
        {
            // A hit runs only when _Wither or _Reflective is set.
            if (!_Wither && !_Reflective)
                return;

            _StartHit = false;
            _Progress = 0f;
            Multiple = 0f;
            Baseline = 0;

            cur = 0f;

            // The base entry for the index chosen in OnReflective supplies the starting Baseline.
            // With no entry, the hit leaves everything reset and inactive.
            _dicBaseParam.TryGetValue(_Index, out _TimeL);

            if (_TimeL != null)
            {
                Baseline = _TimeL.value1;
                Multiple = 0f;
                _Mult = multipe;
                _HitWitherTimer = time;
                _StartHit = true;

                cur = total * k;

                _Start = true;
                _MaterialSkip = true;
            }
        }

        public void OnReflective(int state, float deactive = 2f)
        {
            _Start = true;

            _Index = state;

            cur = 0f;

            Setup();

            _RemainTime = 0f;

           var tlist = _TimeInfoL.timelist;
            // state is used directly as an index into the timeline list, so it must be in range.
            var tlist1 = tlist[_Index];

            total = _TimeInfoL.time;

            if (tlist1.Count > 0)
            {
                var timeL = tlist1[0];

                // The first entry's value2 as a share of total is the elapsed part, and the rest,
                // at least 0.1, goes to _RemainTime. For example, 1.5 of 2 gives 0.25, and 1.95 of
                // 2 gives 0.025, which is raised to 0.1.
                float k = timeL.value2 / total;

                _RemainTime = 1 - k;

                if (_RemainTime < 0.1f) _RemainTime = 0.1f;
            }
        }

        public void CanelReflective()
        {
            _Start = false;

            Multiple = 0f;
            Baseline = 0f;
        }

        public void Reset()
        {
            CanelReflective();

            // After Reset, renderer must be set again before OnReflective, because Setup reads it.
            _TimeInfoL = null;
            renderer = null;
        }

        public void Clean()
        {

        }
    }
}
