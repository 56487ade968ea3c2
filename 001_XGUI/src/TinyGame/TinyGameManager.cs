using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// The runner's scene root: its objects (game root, entity root, camera and the camera spot the player drives,
    /// the player, the block roots) and its game state. It starts in Initialize; Lua (or a timeline or event block)
    /// sets Running to start the run, Story for a cutscene, Pause, and End; each change goes to every entity.
    /// While cameraFollow is on, the camera keeps its offset from the camera spot.
    /// </summary>
    public class TinyGameManager : MonoBehaviour
    {
        public static TinyGameManager instance;
        public static bool playerControllable = true;
        public static bool checkPlayerOutOfSight = true;
        public static bool debug;

        public GameObject gameRoot;
        public Transform entityRoot;
        public Camera Camera;
        public Transform cameraSpot;
        public Transform blockRootTail;
        public TPlayerEntity player;
        public List<TBlockRoot> blockRoots = new List<TBlockRoot>();
        public float blockSpeedScale = 1f;
        public float hangingCameraSpotYFactor = 0.5f;
        public bool cameraFollow = true;

        // Lua hooks: the state change (new, old) and the level end (the last block's tail in view).
        public Action<GameState, GameState> onStateChange;
        public Action<TBlock> onBlockRootEnd;

        [SerializeField]
        private GameState m_State = GameState.Initialize;
        private Vector3 m_CameraOffset;

        public GameState state
        {
            get { return m_State; }
        }

        public bool isRunning
        {
            get { return m_State == GameState.Running; }
        }

        public bool isPause
        {
            get { return m_State == GameState.Pause; }
        }

        public bool isEnd
        {
            get { return m_State == GameState.End; }
        }

        public bool isInStory
        {
            get { return m_State == GameState.Story; }
        }

        public float fixedDeltaTime
        {
            get { return Time.fixedDeltaTime; }
        }

        public IEnumerable<TBlockRoot> platformBlockRoots
        {
            get { return blockRoots; }
        }

        private void Awake()
        {
            instance = this;
            if (gameRoot == null)
            {
                gameRoot = gameObject;
            }
            if (entityRoot == null)
            {
                entityRoot = gameRoot.transform;
            }
            if (player == null)
            {
                player = gameRoot.GetComponentInChildren<TPlayerEntity>(true);
            }
            if (Camera == null)
            {
                Camera = gameRoot.GetComponentInChildren<Camera>(true);
            }
            if (Camera == null)
            {
                Camera = Camera.main;
            }
            if (blockRoots.Count == 0)
            {
                blockRoots.AddRange(gameRoot.GetComponentsInChildren<TBlockRoot>(true));
            }
            if (cameraSpot == null)
            {
                cameraSpot = new GameObject("CameraSpot").transform;
                cameraSpot.SetParent(gameRoot.transform, false);
                cameraSpot.position = player != null ? player.transform.position : gameRoot.transform.position;
            }
        }

        // Every entity takes the starting state once all have woken.
        private void Start()
        {
            if (Camera != null)
            {
                m_CameraOffset = Camera.transform.position - cameraSpot.position;
            }
            NotifyState(m_State, m_State);
        }

        private void LateUpdate()
        {
            if (cameraFollow && Camera != null && cameraSpot != null)
            {
                Camera.transform.position = cameraSpot.position + m_CameraOffset;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public Vector3 GetPlayerPos()
        {
            return player != null ? player.transform.position : Vector3.zero;
        }

        public bool IsState(GameState state)
        {
            return m_State == state;
        }

        public void SetState(GameState state)
        {
            if (m_State == state)
            {
                return;
            }
            GameState oldState = m_State;
            m_State = state;
            NotifyState(state, oldState);
            if (onStateChange != null)
            {
                try
                {
                    onStateChange(state, oldState);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        public void SwitchCamera(int index)
        {
            VirtualCameraSwitcher.SwitchCamera(index);
        }

        public void SwitchCamera(string name)
        {
            VirtualCameraSwitcher.SwitchCamera(name);
        }

        public void OnDestroyBlock(Transform block)
        {
            if (player != null)
            {
                player.OnDestroyBlock(block);
            }
        }

        /// <summary>
        /// The last block of a level has come into view: the level ends.
        /// </summary>
        public void OnBlockRootEnd(TBlock block)
        {
            SetState(GameState.End);
            if (onBlockRootEnd != null)
            {
                try
                {
                    onBlockRootEnd(block);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        private void NotifyState(GameState state, GameState oldState)
        {
            foreach (TEntity entity in FindObjectsOfType<TEntity>())
            {
                try
                {
                    entity.OnStateChange(state, oldState);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
