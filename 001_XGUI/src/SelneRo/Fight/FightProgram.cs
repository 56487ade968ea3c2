/*
 * Drives the fight systems each frame from one MonoBehaviour. Update publishes frame time through
 * FtTime, then ticks the frame utility, delayed calls, HUD text, the Lua Fight_Update hook and the
 * late-frame list in that order. LateUpdate runs the Lua late hook, then the camera and entity
 * heads. Lua hooks stay null until AwakeUpdate fetches them, and null hooks are skipped.
 */
using XLua;
using SelneRo.Scene;
using UnityEngine;
using SelneRo;
using UWA;
using System.Security.Cryptography;
using SelneRo.Fight.Util;
using SelneRo.Mapfting;

namespace SelneRo.Fight
{
    public class FightProgram : MonoBehaviour
    {
        public bool LockTick;
        [HideInInspector]
        public int bundframeCount = 1;

        public bool writeOutBroascat;

        public bool log;
        public bool buffLog;
        public bool slog;
        //DEBUG
        [Tooltip("关闭特效")]
        public bool closeEffect;
        [Tooltip("关闭自动战斗")]
        public bool closeAutoFight;
        [Tooltip("关闭推荐挂机")]
        public bool closeRecommend;
        [Tooltip("玩家伤害范围")]
        public bool roleHurtArea;
        [Tooltip("BOSS伤害范围")]
        public bool bossHurtArea;
        [Tooltip("显示技能辅助线")]
        public bool showEffectLine;
        [Tooltip("显示寻路路线")]
        public bool showPathCorner;

        [SerializeField]
        private float frame;
        [ReflectionUse]
        [CSharpCallLua]
        public delegate void LuaUpFun(float deltaTime, float unscaledDeltaTime);
        [ReflectionUse]
        [CSharpCallLua]
        public delegate void LuaFixUpFun(float fixedDeltaTime);
        [ReflectionUse]
        [CSharpCallLua]
        public delegate void LuaLateUpFun();

        private Transform m_transform;
        private Transform m_transformEffect;
        private Transform m_transformBuff;

        private LuaUpFun luaUpdate;
        private LuaFixUpFun luaFixedUpdate;
        private LuaLateUpFun luaLateUpdate;
        private MMOCamera m_camera;

        public void AwakeUpdate()
        {
            luaUpdate = LuaEnvironment.Instance.LuaEnv.Global.Get<LuaUpFun>("Fight_Update");
            luaFixedUpdate = LuaEnvironment.Instance.LuaEnv.Global.Get<LuaFixUpFun>("Fight_FixedUpdate");
            luaLateUpdate = LuaEnvironment.Instance.LuaEnv.Global.Get<LuaLateUpFun>("Fight_LateUpdate");
        }

        void OnDestroy()
        {
            luaUpdate = null;
            luaLateUpdate = null;
            luaFixedUpdate = null;
            // Static camera hooks are cleared so they do not outlive this object.
            CameraRotateFarTrigger.GameCamera = null;
            CameraRotateFarTrigger.SetGameCameraRotate = null;
        }

        private void Update()
        {
            // LockTick halts Update and LateUpdate but not FixedUpdate.
            if (LockTick)
            {
                return;
            }
            float time = Time.time;
            float deltaTime = Time.deltaTime;
            // Above normal speed, fight systems run on unscaled time, while the Lua hook still
            // receives the scaled and unscaled deltas.
            if (Time.timeScale > 1)
            {
                time = Time.unscaledTime;
                deltaTime = Time.unscaledDeltaTime;
            }
            // Set before any system ticks, since motions such as BeatBackMotion read FtTime.time.
            FtTime.time = time;
            FtTime.deltaTime = deltaTime;
            FtTime.frameCount = Time.frameCount;

            FightFrameUtil.instance.Update(deltaTime, time);
            FightDelayCall.Update(time);
            if (Ft_HUDTextManager.instance != null)
            {
                Ft_HUDTextManager.instance.UpdateEx(deltaTime, time);
            }

            if (luaUpdate != null)
            {
                luaUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            }
            FightLateFrame.instance.Update(deltaTime, time);

            frame = FDeltaFPS.Instance.Fps;
            int halfFrame = bundframeCount;
            // Low FPS doubles the interval: bundframeCount 1 resets the flag every frame, or every
            // second frame when FPS is at or below LowFrame.
            if (frame <= FDeltaFPS.Instance.LowFrame)
            {
                halfFrame *= 2;
            }
            if (Time.frameCount % halfFrame == 0)
            {
                ETBoundAgent.istriggered = false;
            }
        }

        public void AwakeMMCamera(MMOCamera camere)
        {
            // The camera no longer updates itself; LateUpdate calls UpdateFunc after the Lua late
            // hook.
            camere.internalCallUpdate = false;
            m_camera = camere;
        }

        void FixedUpdate()
        {
            if (luaFixedUpdate != null)
            {
                luaFixedUpdate(Time.fixedDeltaTime);
            }
        }

        private void LateUpdate()
        {
            if (LockTick)
            {
                return;
            }

            if (luaLateUpdate != null)
            {
                luaLateUpdate();
            }

            // LateUpdate uses scaled time, unlike Update.
            float time = Time.time;
            float deltaTime = Time.deltaTime;

            if (m_camera != null)
            {
                m_camera.UpdateFunc(deltaTime, time);
            }

            EntityHeadManager.instance.UpdateEx(deltaTime, time);
        }

    }
}
