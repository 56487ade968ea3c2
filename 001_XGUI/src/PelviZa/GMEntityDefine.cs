/*
 * Holds shared static settings for entities, including layer and nav mesh area values looked up by
 * name when the class is first used, grid and tag constants, culling distances and runtime tables
 * keyed by type. The culling-distance setter passes new bands straight to GMEntityManager's
 * culling group when it exists. The visible-count tables, the animation clip replacement map and
 * the shielded type list are filled by Set methods and read back by Get methods, which report a
 * missing key as -1 or null rather than throwing. Changes to the HUD table also raise
 * GMEntityVisibleHUDComponet.nextFrameForce.
 */
using System.Collections.Generic;

namespace PelviZa
{
    public class GMEntityDefine
    {
		//实体层
        public static int entityLayer = UnityEngine.LayerMask.NameToLayer("GMEntityLayer");
        //地面
        public static int floorLayer = UnityEngine.LayerMask.NameToLayer("Floor");
        //墙面
        public static int wallLayer = UnityEngine.LayerMask.NameToLayer("Wall");
        //水面
        public static int waterSurface = UnityEngine.LayerMask.NameToLayer("WaterSurface");
        //移动层级
		public static int WalkableLowArea = UnityEngine.AI.NavMesh.GetAreaFromName("WalkableLow");
		/// <summary>
		/// Unlike WalkableLowArea, which holds the raw area index, this is a bit mask with only
		/// that area's bit set, the form NavMesh area-mask parameters take.
		/// </summary>
		public static int WalkableArea =1 << UnityEngine.AI.NavMesh.GetAreaFromName("Walkable");
        //特效层
        public static int FightParticleLayer = UnityEngine.LayerMask.NameToLayer("FightEffect");
        /// <summary>
        /// LayerMask.NameToLayer gives -1 for each of these if the project defines no layer of that
        /// name.
        /// </summary>
        public static int ParticleHighLayer = UnityEngine.LayerMask.NameToLayer("Particle_High");        
        public static int ParticleMidLayer = UnityEngine.LayerMask.NameToLayer("Particle_Mid");
        public static int ParticleLowLayer = UnityEngine.LayerMask.NameToLayer("Particle_Low");
        public static int ParticleSHideLayer = UnityEngine.LayerMask.NameToLayer("Particle_SHide");

		public static int ngridCellSize = 20;
		public static int ngridMaxSize = 2000;
                
		public static string wallJumpTag = "Untagged";
		public static string skipJumpTag = "SkipGate";

        /// <summary>
        /// Five ascending distance bands by default. The setter replaces the stored array and, when
        /// GMEntityManager.entityCullingGroup evaluates true, hands that same array to it.
        /// </summary>
        private static float[] s_EntityCullingDistances = new float[] { 10, 20, 30, 40, 70 };
        static public float[] entityCullingDistances
        {
            get { return s_EntityCullingDistances; }
            set { 
                s_EntityCullingDistances = value;
                if(GMEntityManager.entityCullingGroup)
                {
                    GMEntityManager.entityCullingGroup.distances = value;
                }
            }
        }

        //实体类型显示数量
        private static DictionaryExt<int, int> m_EntityTypeVisibleNum = new DictionaryExt<int, int>();

        /// <summary>
        /// Clears all per-type counts, so every type reads -1 again; unlike the HUD reset it does
        /// not raise nextFrameForce.
        /// </summary>
        public static void ResetEntityTypeVisible() { m_EntityTypeVisibleNum.Clear(); }

        //实体类型显示数量
        public static int GetEntityTypeVisibleNum(int etype)
        {
            // A type with no entry gives -1, which callers cannot tell apart from a stored count
            // of -1.
            if (!m_EntityTypeVisibleNum.ContainsKey(etype))
            {
                return -1;
            }
            else
            {
                return m_EntityTypeVisibleNum[etype]; 
            }
        }

        // 设置可见数量
        public static void SetEntityTypeVisibleNum(int etype, int count) 
        {
            // Adds or overwrites, so repeated calls keep the last count for the type.
            if (!m_EntityTypeVisibleNum.ContainsKey(etype))
            {
                m_EntityTypeVisibleNum.Add(etype, count);
            }
            else
            {
                m_EntityTypeVisibleNum[etype] = count; 
            }
        } 

        //实体HUD类型显示数量
        private static DictionaryExt<int, int> m_EntityHUDTypeVisibleNum = new DictionaryExt<int, int>();
        /// <summary>
        /// Both this reset and every HUD Set call raise GMEntityVisibleHUDComponet.nextFrameForce,
        /// so that component is flagged whenever the HUD table changes.
        /// </summary>
        public static void ResetEntityHUDTypeVisible() 
        { 
            m_EntityHUDTypeVisibleNum.Clear();
            GMEntityVisibleHUDComponet.nextFrameForce = true;
        }
        //实体HUD类型显示数量
        public static int GetEntityHUDTypeVisibleNum(int hudType)
        {
            if (!m_EntityHUDTypeVisibleNum.ContainsKey(hudType))
            {
                return -1;
            }
            else
            {
                return m_EntityHUDTypeVisibleNum[hudType];
            }
        }

        /// <summary>
        /// 设置可见数量
        /// </summary>
        /// <param name="etype"></param>
        /// <param name="count"></param>
        public static void SetEntityHUDTypeVisibleNum(int etype, int count)
        {
            if (!m_EntityHUDTypeVisibleNum.ContainsKey(etype))
            {
                m_EntityHUDTypeVisibleNum.Add(etype, count);
            }
            else
            {
                m_EntityHUDTypeVisibleNum[etype] = count;
            }

            GMEntityVisibleHUDComponet.nextFrameForce = true;
        }

        //动作剪辑替换
        public static DictionaryExt<string, string> m_EntityAnimationClipCfg = new DictionaryExt<string, string>();
        public static void ResetEntityAnimationClipCfg()
        {
            m_EntityAnimationClipCfg.Clear();
        }

        /// <summary>
        /// Returns the asset name registered for clipName, or null when none is registered.
        /// </summary>
        public static string GetEntityAnimationClipCfg(string clipName)
        {
            if (!m_EntityAnimationClipCfg.ContainsKey(clipName))
            {
                return null;
            }

            if (!m_EntityAnimationClipCfg.ContainsKey(clipName))
            {
                return null;
            }

            return m_EntityAnimationClipCfg[clipName];
        }

        public static void SetEntityAnimationClipCfg(string clipName, string assetName)
        {
            if (!m_EntityAnimationClipCfg.ContainsKey(clipName))
            {
                m_EntityAnimationClipCfg.Add(clipName, assetName);
            }
            else
            {
                m_EntityAnimationClipCfg[clipName] = assetName;
            }
        }
        //屏蔽忽略赛贝斯实体广播类型
        static List<int> shieldingBronEntityTypes = new List<int>();
        /// <summary>
        /// Linear search of a list that the Set method only adds to; nothing in this class removes
        /// a type.
        /// </summary>
        public static bool IsShieldingBronEntity(int entityType)
        {
            return shieldingBronEntityTypes.Contains(entityType);
        }
        /// <summary>
        /// Duplicates are ignored, so each type appears at most once.
        /// </summary>
        public static void SetShieldingBronEntityType(int entityType)
        {
            if (!shieldingBronEntityTypes.Contains(entityType))
            {
                shieldingBronEntityTypes.Add(entityType);
            }
        }
    }
}
