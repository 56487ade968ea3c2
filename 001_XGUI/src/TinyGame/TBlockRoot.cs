/*
 * Runs an endless row of TBlock segments under this transform. On each physics step while the game
 * is running, it builds the active list from its children on first use and updates every block's
 * triggers. It then spawns the next prefab, joined to the last block's Tail, once the player
 * passes that block's Heap, removes the first block once it is out of sight, and moves all blocks.
 * blockGenerateMode and blockWrapMode decide which prefab comes next, and TEventBlock can change
 * both at run time. At Start, child blocks not under the player are parked as inactive templates
 * in DefaultBlockPrefabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using XLua;

namespace TinyGame
{
    [System.Serializable]
    public class TBlockRoot : MonoBehaviour
    {
        [RenameAttribute("LoopOne用单循环Block预设")]
        public GameObject BlockPrefab;
        //默认的大Block
        public static Vector3 defaultBlockLocalPosition = new Vector3(0, -500, 0);
        //只是为了能在编辑器独立显示(使用自定义的ViewClass)
        private Transform _defaultBlockRoot;
        /// <summary>
        /// Holder for parked default blocks, created lazily under the manager's gameRoot. Its name
        /// carries this object's instance ID, so each root gets its own holder.
        /// </summary>
        public Transform defaultBlockRoot
        {
            get
            {
                if (!_defaultBlockRoot)
                {
                    string defaultBlockRootName = string.Format("DefaultBlockRoot({0})", gameObject.GetInstanceID());
                    Transform gameRoot = TinyGameManager.instance.gameRoot.transform;
                    _defaultBlockRoot = gameRoot.Find(defaultBlockRootName);
                    if (!_defaultBlockRoot || gameObject.activeInHierarchy)
                    {
                        GameObject DefaultBlockRoot = new GameObject(defaultBlockRootName);
                        DefaultBlockRoot.transform.SetParent(gameRoot, true);
                        DefaultBlockRoot.transform.localPosition = Vector3.zero;
                        _defaultBlockRoot = DefaultBlockRoot.transform;
                    }
                }
                return _defaultBlockRoot;
            }
        }

        public List<GameObject> DefaultBlockPrefabs;//默认的大Block
        /// <summary>
        /// Index of the last default prefab handed out. -1 means none yet, and it equals
        /// DefaultBlockPrefabs.Count once Normal mode has run out.
        /// </summary>
        [HideInInspector]
        public int DefaultBlockIndex = -1;
        public List<GameObject> BlockPrefabs;//各种各样滴清单
        [HideInInspector]
        public int BlockIndex = -1;
        [HideInInspector]
        public Transform BlockRoot;
        [HideInInspector]
        public List<TBlock> ActiveBlocks;
        /// <summary>
        /// Each spawned block with needConnectBlock adds one. CheckBlockGeneration spends one per
        /// step to spawn a block before the player reaches the last Heap.
        /// </summary>
        [HideInInspector]
        public int extendGenRequireCount = 0;//用于后面连接一节下一个block使用，填空工具，无法删除方便填空，最大值应为1
        /// <summary>
        /// True only in Normal wrap mode, after GetNextBlockPrefab has run past the last default
        /// prefab. TPlatformBlock uses it to report the end.
        /// </summary>
        public bool isBlockEnd
        {
            get
            {
                if (blockWrapMode != BlockWrapMode.Normal) return false;
                return DefaultBlockIndex >= DefaultBlockPrefabs.Count;
            }
        }

        // =====================
        public void Start()
        {
            List<TBlock> blocks = BlockRoot.GetComponentsInChildren<TBlock>().ToList();
            if (BlockPrefabs == null)
            {
                BlockPrefabs = new List<GameObject>();
            }
            if (DefaultBlockPrefabs == null)
            {
                DefaultBlockPrefabs = new List<GameObject>();
            }
            // Walking backwards and inserting at index 0 keeps child order. Children A, B and C
            // that are not under the player are taken as C, B, A and end up as [A, B, C], ahead of
            // any prefabs set in the inspector. Parked blocks leave BlockRoot, so the active list
            // built later only holds blocks that covered the player.
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                var block = blocks[i];
                //加入到列表的默认block中
                if (!block.CoverPlayer())
                {
                    block.transform.SetParent(defaultBlockRoot);
                    // Parks the template at y -500 inside the holder and deactivates it.
                    block.transform.localPosition = defaultBlockLocalPosition;
                    DefaultBlockPrefabs.Insert(0, block.gameObject);
                    block.gameObject.SetActive(false);
                }
            }
        }

        public void Update()
        {
            if (!IsVaild())
            {
                return;
            }
            UpdateActiveBlocks();
        }

        /// <summary>
        /// Order matters: the list must exist before blocks are ticked, generation and removal use
        /// positions from before this step's move, and movement comes last.
        /// </summary>
        public void FixedUpdate()
        {
            if (!IsVaild())
            {
                return;
            }

            CheckActiveBlocksValid();
            FixedUpdateActiveBlocks();
            CheckBlockGeneration();
            MoveActiveBlocks();
        }
        // =====================
        [RenameAttribute("可移动")]
        public bool Moveable = true;
        //移动方向
        [RenameAttribute("移动方向")]
        public Vector3 MoveDirection = Vector3.right * -1;
        //移动速度
        [RenameAttribute("移动速度")]
        public Vector3 MoveSpeed = new Vector3(3, 0, 0);
        //移动系数
        [RenameAttribute("移动系数")]
        public float MoveSpeedScale = 1.0f;
        //Block重复模式
        [RenameAttribute("Block重复模式")]
        public BlockWrapMode blockWrapMode = BlockWrapMode.Loop;
        //Block生成模式
        [RenameAttribute("Block生成模式")]
        public BlockGenerateMode blockGenerateMode = BlockGenerateMode.MultipsPrefabs;
        [RenameAttribute("延长Tail位置(倍/用于延时删除)")]
        public float ExtendTailScale = 1.0f;

        // =====================
        public bool IsVaild()
        {
            if (BlockRoot == null) return false;
            if (TinyGameManager.instance == null) return false;
            if (TinyGameManager.instance.isPause) return false;
            if (TinyGameManager.instance.isEnd) return false;
            if (TinyGameManager.instance.IsState(GameState.Initialize)) return false;
            return true;
        }
        // =====================
        public float GetMoveSpeedScale()
        {
            // Returns (1 - MoveSpeedScale) times the player's runningHorizentalSpeed; for example,
            // MoveSpeedScale 0.25 and speed 8 give 6. When IsVaild is false, only 1 -
            // MoveSpeedScale is returned.
            float moveSpeedScale = 1 - MoveSpeedScale;
            if (!IsVaild()) return moveSpeedScale;
            return moveSpeedScale * TinyGameManager.instance.player.runningHorizentalSpeed;
        }

        //这个检查block的有效性，比如初始block是后面的，放在前面有空缺
        public void CheckActiveBlocksValid()
        {
            if (ActiveBlocks == null)
            {
                ActiveBlocks = new List<TBlock>();
                for (int i = 0; i < BlockRoot.childCount; i++)
                {
                    Transform block = BlockRoot.GetChild(i);
                    if (block == null) continue;
                    TBlock tBlock = TBlockUtility.SetupBlock(block.gameObject, this);
                    if (tBlock)
                    {
                        ActiveBlocks.Add(tBlock);
                        tBlock.Init();
                    }
                }
            }
        }

        public void UpdateActiveBlocks()
        {
            if (ActiveBlocks == null)
            {
                return;
            }
            for (int i = 0; i < ActiveBlocks.Count; i++)
            {
                if (ActiveBlocks[i] == null) continue;
                ActiveBlocks[i].OnUpdate();
            }
        }

        public void FixedUpdateActiveBlocks()
        {
            if (ActiveBlocks == null)
            {
                return;
            }
            for (int i = 0; i < ActiveBlocks.Count; i++)
            {
                if (ActiveBlocks[i] == null) continue;
                ActiveBlocks[i].OnFixedUpdate();
            }
        }

        public void MoveActiveBlocks()
        {
            if (!Moveable) return;
            if (ActiveBlocks == null) return;
            // Blocks move only while the player's simulatedX is set. Each step is MoveDirection
            // times GetMoveSpeedScale times fixedDeltaTime, for example (-1,0,0) * 6 * 0.02 =
            // (-0.12,0,0).
            if (TinyGameManager.instance.player)
            {
                if (TinyGameManager.instance.player.simulatedX)
                {
                    for (int i = 0; i < ActiveBlocks.Count; i++)
                    {
                        if (ActiveBlocks[i] == null) continue;
                        ActiveBlocks[i].Move(Vector3.Scale(MoveDirection, (Vector3.one * GetMoveSpeedScale())) * Time.fixedDeltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Resets state so ActiveBlocks is rebuilt lazily and both prefab indices start before the
        /// first entry.
        /// </summary>
        public void Awake()
        {
            ActiveBlocks = null;
            BlockRoot = this.transform;
            DefaultBlockIndex = -1;
            BlockIndex = -1;
            extendGenRequireCount = 0;
        }

        /// <summary>
        /// Advances the index for the current mode and returns that prefab, or null when Normal
        /// mode has run out. With three default prefabs the order is 0, 1, 2. After that, Normal
        /// stops and sets the index to 3, which makes isBlockEnd true; LoopOne repeats 2, and Loop
        /// restarts at 0.
        /// </summary>
        public GameObject GetNextBlockPrefab()
        {
            GameObject blockPrefab = null;
            BlockGenerateMode BMode = blockGenerateMode;
            switch (BMode)
            {
                case BlockGenerateMode.DefaultPrefabs:
                    {
                        if (DefaultBlockIndex + 1 >= DefaultBlockPrefabs.Count)
                        {
                            if (blockWrapMode == BlockWrapMode.Normal)
                            {
                                DefaultBlockIndex = DefaultBlockPrefabs.Count;
                                return null;
                            }
                            else if (blockWrapMode == BlockWrapMode.LoopOne)
                            {
                                DefaultBlockIndex = DefaultBlockPrefabs.Count - 1;
                            }
                            else if (blockWrapMode == BlockWrapMode.Loop)
                            {
                                DefaultBlockIndex = 0;
                            }
                        }
                        else
                        {
                            DefaultBlockIndex++;
                        }
                        blockPrefab = DefaultBlockPrefabs[DefaultBlockIndex];
                    }
                    break;
                // Cycles through BlockPrefabs in order and wraps to 0 whatever blockWrapMode is.
                case BlockGenerateMode.MultipsPrefabs:
                    {
                        if (BlockIndex + 1 >= BlockPrefabs.Count)
                        {
                            BlockIndex = 0;
                        }
                        else
                        {
                            BlockIndex++;
                        }
                        blockPrefab = BlockPrefabs[BlockIndex];
                    }
                    break;
                // Returns the same BlockPrefab every time without touching any index.
                case BlockGenerateMode.SingleLoopPrefabs:
                    {
                        blockPrefab = BlockPrefab;
                    }
                    break;
                default:
                    break;
            }
            return blockPrefab;
        }

        //生成方块
        public void CheckBlockGeneration()
        {
            if (ActiveBlocks == null)
            {
                return;
            }
            if (ActiveBlocks.Count <= 0)
            {
                var blockPrefab = GetNextBlockPrefab();
                if (blockPrefab)
                {
                    GameObject block = Instantiate(blockPrefab, BlockRoot);
                    // Needed because parked default blocks are inactive, so their copies start
                    // inactive too.
                    block.SetActive(true);
                    block.transform.SetAsLastSibling();
                    block.transform.position = TinyGameManager.instance.blockRootTail.position;
                    TBlock blockClass = TBlockUtility.SetupBlock(block, this);
                    if (blockClass)
                    {
                        ActiveBlocks.Add(blockClass);
                        blockClass.Init();
                    }
                }
            }
            else
            {
                TBlock lastBlockClass = ActiveBlocks[ActiveBlocks.Count - 1];
                if (lastBlockClass && lastBlockClass.Heap)
                {
                    bool flag = false;
                    // Spawning waits until the player has reached the last block's Heap. Otherwise
                    // one pending extendGenRequireCount is spent to spawn anyway.
                    if (lastBlockClass.Heap.position.x <= TinyGameManager.instance.GetPlayerPos().x)
                    {
                        flag = true;
                    }
                    else if (extendGenRequireCount > 0)
                    {
                        flag = true;
                        extendGenRequireCount--;
                    }

                    //尝试生成
                    if (flag)
                    {
                        var blockPrefab = GetNextBlockPrefab();
                        if (blockPrefab)
                        {
                            GameObject block = Instantiate(blockPrefab, BlockRoot);
                            block.SetActive(true);
                            // Puts the copy's Heap on the last block's Tail before SetupBlock and
                            // Init, so the block is already in place when its callbacks run.
                            TBlockUtility.Block_Connect(lastBlockClass.transform, block.transform, true);
                            TBlock blockClass = TBlockUtility.SetupBlock(block, this);
                            if (blockClass)
                            {
                                ActiveBlocks.Add(blockClass);
                                blockClass.Init();
                                if (blockClass.needConnectBlock)
                                {
                                    extendGenRequireCount++;
                                }
                            }
                        }
                    }
                }

                // Only the first block is checked. It is removed when CanDestroy holds, which
                // means the player is beyond the extended Tail and m_canDestroy is true.
                TBlock FirstBlockClass = ActiveBlocks[0];
                //延时删除
                if (FirstBlockClass && FirstBlockClass.Tail && FirstBlockClass.CanDestroy())
                {
                    // Taken out of the list before destruction so the per-block loops no longer
                    // reach it. The manager is told while the transform still exists.
                    ActiveBlocks.RemoveAt(0);
                    TinyGameManager.instance.OnDestroyBlock(FirstBlockClass.transform);
                    FirstBlockClass.Destroy();
                }
            }
        }
    }
}
