/*
 * Segment of a scrolling level that compares the player's x against its Heap and Tail markers and
 * fires each of its callbacks once. Its TBlockRoot calls Init after creating it and OnFixedUpdate
 * on every physics step. OnFixedUpdate tests the player's position and the camera view, and sends
 * each first hit to an On... method. That method clears a trigger flag, runs the callback and logs
 * any exception. Passing the Heap switches to the block's own virtual camera, Init registers that
 * camera, and Destroy unregisters it before removing the object.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace TinyGame
{
    public class TBlock : MonoBehaviour
    {
        [HideInInspector]
        public TBlockRoot blockRoot;
        /// <summary>
        /// Heap-to-Tail offset, captured once in Awake. Both markers move with the block, so the
        /// offset stays valid as the block translates, and it is reused to push the removal point
        /// past the Tail.
        /// </summary>
        [HideInInspector]
        public Vector3 HeapTailDiff;
        [HideInInspector]
        public Transform Heap;          //头
        [HideInInspector]
        public Transform Tail;          //尾
        /// <summary>
        /// Each callback runs at most once per block, guarded by its own trigger flag. onEnterSight
        /// fires when the player is between Heap and the extended Tail, and onOutOfSight fires once
        /// the player is past the Tail. Subclasses assign these in Awake, which runs before the
        /// root calls Init.
        /// </summary>
        public Action onInit;
        public Action onEnterSight;
        public Action onOutOfSight;
        public Action onPassHeap;
        public Action onTailEnterSight;
        //生成相关
        [RenameAttribute("需要后面连接的Block")]
        [Tooltip("可能block太短需要一并生成右边的block")]
        public bool needConnectBlock;
        [HideInInspector]
        public CinemachineVirtualCamera vcam;
        [HideInInspector]
        public CinemachineSmoothPath path;

        /// <summary>
        /// Filled in Awake with the TEntity components under this block, and each one gets a
        /// back-reference to it.
        /// </summary>
        [HideInInspector]
        public List<TEntity> entitys = new List<TEntity>();
        public int entityCount { get { return entitys.Count; } }
        [RenameAttribute("延长Tail位置(倍/用于延时删除)")]
        public float extendTailScale = 0.5f;
        private bool m_initTrigger = true;
        private bool m_onPassHeapTrigger = true;
        private bool m_includePlayerTrigger = true;
        private bool m_exceptPlayerTrigger = true;
        protected bool m_enterTailEnterCameraSightTrigger = true;//用于生成判断
        /// <summary>
        /// Protected so a subclass can hold off removal: CanDestroy stays false while this is
        /// false, even after the player is past the extended Tail.
        /// </summary>
        protected bool m_canDestroy = true; //用于缓动
        
        #region 虚函数
        /// <summary>
        /// Heap and Tail must be direct children with those names, because HeapTailDiff is computed
        /// from them here.
        /// </summary>
        public virtual void Awake()
        {
            vcam = GetComponentInChildren<CinemachineVirtualCamera>();
            path = GetComponentInChildren<CinemachineSmoothPath>();
            Heap = TBlockUtility.Block_GetHeap(transform);
            Tail = TBlockUtility.Block_GetTail(transform);
            HeapTailDiff = Tail.position - Heap.position;

            m_includePlayerTrigger = true;
            m_exceptPlayerTrigger = true;

            SetupEntity();
        }

        public virtual void Start()
        {
        }

        private void SetupEntity()
        {
            TEntity[] entitys = GetComponentsInChildren<TEntity>();
            foreach (var item in entitys)
            {
                if (item == null) continue;
                item.block = this;
                this.entitys.Add(item);
            }
        }

        private void OnStateChange(GameState oldState, GameState state)
        {
            Debug.Log(this.gameObject);
        }

        /// <summary>
        /// blockRoot is set only by TBlockUtility.SetupBlock, so a block does nothing in
        /// OnFixedUpdate or TailEnterSight until its root has set it up.
        /// </summary>
        public bool IsValid()
        {
            if (!blockRoot)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removal point: the Tail pushed further along the Heap-to-Tail direction by
        /// extendTailScale times the root's ExtendTailScale, or times 1 when there is no root.
        /// Example: Heap x 0, Tail x 20, extendTailScale 0.5 and root scale 1 give x 20 + 20*0.5 =
        /// 30.
        /// </summary>
        public Vector3 RealGetTailPostion()
        {
            float tailExtendScale = 1.0f;
            if (blockRoot)
            {
                tailExtendScale = blockRoot.ExtendTailScale;
            }
            return Tail.position + HeapTailDiff * extendTailScale * tailExtendScale;
        }

        public Vector3 GetHeapPostion()
        {
            return Heap.position;
        }

        public Vector3 GetTailPostion()
        {
            return Tail.position;
        }

        /// <summary>
        /// True once the player's x reaches the extended Tail, so a block is removed a little after
        /// the player has actually cleared it.
        /// </summary>
        public bool RealOutOfSight()
        {
            return RealGetTailPostion().x <= TinyGameManager.instance.GetPlayerPos().x;
        }

        public virtual bool CanDestroy()
        {
            return RealOutOfSight() && m_canDestroy;
        }

        public bool ExceptPlayer()
        {
            return GetTailPostion().x <= TinyGameManager.instance.GetPlayerPos().x;
        }

        /// <summary>
        /// The upper bound is the extended Tail. With Tail x 20 extended to 30, a player at x 25 is
        /// both included and past the Tail, so OnIncludePlayer and OnExceptPlayer can fire in the
        /// same step.
        /// </summary>
        public bool IncludePlayer()
        {
            return GetHeapPostion().x <= TinyGameManager.instance.GetPlayerPos().x && TinyGameManager.instance.GetPlayerPos().x <= RealGetTailPostion().x;
        }

        public bool CoverPlayer()
        {
            return Cover(TinyGameManager.instance.GetPlayerPos());
        }

        public bool Cover(Transform trans)
        {
            return Cover(trans.position);
        }

        /// <summary>
        /// Inclusive at both ends and bounded by the unextended Tail, unlike IncludePlayer. The
        /// root uses it at Start to keep the blocks the player stands on.
        /// </summary>
        public bool Cover(Vector3 pos)
        {
            return GetHeapPostion().x <= pos.x && pos.x <= GetTailPostion().x;
        }

        public bool PassHeap()
        {
            return GetHeapPostion().x <= TinyGameManager.instance.GetPlayerPos().x;
        }

        public bool TailEnterSight()
        {
            if (!IsValid()) return false;
            return TBlockUtility.InSightHorizontal(GetTailPostion());
        }

        /// <summary>
        /// The flag is cleared before the callback runs, so the callback fires only once even if it
        /// throws. The exception is logged, and the camera switch in Internal_PassHeap still runs.
        /// </summary>
        public virtual void OnPassHeap()
        {
            if (!m_onPassHeapTrigger) return;
            m_onPassHeapTrigger = false;
            if (onPassHeap != null)
            {
                try
                {
                    onPassHeap.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }
            Internal_PassHeap();
        }

        protected virtual void Internal_PassHeap()
        {
            if (vcam)
            {
                VirtualCameraSwitcher.SwitchCamera(vcam);
            }
        }

        public virtual void OnIncludePlayer()
        {
            if (!m_includePlayerTrigger) return;
            m_includePlayerTrigger = false;
            if (onEnterSight != null)
            {
                try
                {
                    onEnterSight.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }
        }

        public virtual void OnExceptPlayer()
        {
            if (!m_exceptPlayerTrigger) return;
            m_exceptPlayerTrigger = false;
            if (onOutOfSight != null)
            {
                try
                {
                    onOutOfSight.Invoke();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }
        }

        public virtual void OnTailEnterSight()
        {
            if (m_enterTailEnterCameraSightTrigger)
            {
                m_enterTailEnterCameraSightTrigger = false;
                if (onTailEnterSight != null)
                {
                    try
                    {
                        onTailEnterSight.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing here; TPlatformBlock overrides it to translate the transform. The root
        /// passes a displacement already multiplied by the fixed time step.
        /// </summary>
        public virtual void Move(Vector3 displacement)
        {

        }

        /// <summary>
        /// Unregisters the block's virtual camera before destroying the GameObject, so the switcher
        /// drops it first.
        /// </summary>
        public virtual void Destroy()
        {
            if (vcam)
            {
                VirtualCameraSwitcher.Unregister(vcam);
            }
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Runs once. The root calls it right after SetupBlock, so callbacks assigned in Awake are
        /// already set. A camera with no Follow target is made to follow the manager's cameraSpot.
        /// </summary>
        public virtual void Init()
        {
            if (m_initTrigger)
            {
                m_initTrigger = false;
                if (onInit != null)
                {
                    try
                    {
                        onInit.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex.ToString());
                    }
                }

                if (vcam)
                {
                    VirtualCameraSwitcher.Register(vcam);
                    if (!vcam.Follow)
                    {
                        vcam.Follow = TinyGameManager.instance.cameraSpot;
                    }
                }

            }
        }

        public virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Each flag is tested before its position check, so a check that has already fired costs
        /// nothing. The order is include, except, pass Heap, then Tail in view.
        /// </summary>
        public virtual void OnFixedUpdate()
        {
            if (!IsValid()) return;

            if (m_includePlayerTrigger && IncludePlayer())
            {
                OnIncludePlayer();
            }
            if (m_exceptPlayerTrigger && ExceptPlayer())
            {
                OnExceptPlayer();
            }
            if (m_onPassHeapTrigger && PassHeap())
            {
                OnPassHeap();
            }
            if (m_enterTailEnterCameraSightTrigger && TailEnterSight())
            {
                OnTailEnterSight();
            }
        }

        #endregion
    }
}
