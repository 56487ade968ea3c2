/*
 * Keeps one shared set of fight effects and drives them from one frame event. Each play call
 * builds a node with a type code and passes it to LoadEffect. LoadEffect takes the object from the
 * Effect pool, or loads it from a bundle when the pool has none, and stores the node under a key
 * made of the path and a counter. The first load registers Update with FightFrameUtil. Each tick,
 * Update first deletes expired or arrived nodes, then moves or rescales the rest by type, and it
 * unregisters itself once the dictionary is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SelneRo;
using SelneRo.Mapfting;
using SelneRo.Fight;
using UnityEngine.Events;
using SelneRo.Fight.Util;
using AssetManagement;

/// <summary>
/// 战斗特效管理
/// </summary>
public class MapftingEffectsAssets{
    /// <summary>
    /// Created on the first read of instance; every caller shares it.
    /// </summary>
    private static MapftingEffectsAssets _instance;
    public static MapftingEffectsAssets instance{
        get{
            if(_instance == null){
                _instance = new MapftingEffectsAssets();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The layer index is read once, when the instance is built; every loaded effect and all its
    /// children are moved to this layer.
    /// </summary>
    private int layerNum = LayerMask.NameToLayer("FightEffect");

    #region ===============================EFFECT============================
    /// <summary>
    /// Counts every load, so keys stay unique even for the same path: if id is 3, loading "fx"
    /// returns "fx_4".
    /// </summary>
    private int id;
    /// <summary>
    /// type picks the per-frame handling in UpdateDraw: 0 none, 1 and 2 stretch toward end along z
    /// or y, 3 line, 4 uniform shrink, 5 curve move.
    /// </summary>
    public class EffecstNode{
        public int type;
        public string path;
        public string key;
        public Transform transform;
        public float startTime;
        /// <summary>
        /// DisposeOne clears this loader's onComplete when a node is deleted before its bundle
        /// finishes loading.
        /// </summary>
        public AssetManagement.AssetInternalLoader load;
        /// <summary>
        /// Absolute expiry in Time.time seconds; -1 means the node is removed only on arrival or by
        /// an explicit delete.
        /// </summary>
        public float disabieTime = -1;

        /// <summary>
        /// The start-to-end distance at which the stretch or shrink scale equals 1.
        /// </summary>
        public float originalL;
        public Transform start;
        public Transform end;
        public LineRenderer lineRender;

        public bool alphaTween;
        /// <summary>
        /// Set once the object is attached or the load callback runs; GetEffect returns only nodes
        /// with this set.
        /// </summary>
        public bool isDone;

        /// <summary>
        /// The two inner control points of the curve that HandBezierMove follows.
        /// </summary>
        public Vector3 pos1;
        public Vector3 pos2;
        public float totalTime;
        public UnityAction arriveFun;
        /// <summary>
        /// Set by HandBezierMove when time runs out; the next UpdateRemove deletes the node.
        /// </summary>
        public bool arrive;
    }

    /// <summary>
    /// Type 0: placed once at a local position and never updated; by default it is removed 5
    /// seconds after the call.
    /// </summary>
    public string PlayEffct(string path, Vector3 position, Transform parent = null,
        float disabieTime = 5.0f, float rotationY = 0){
        var node = new EffecstNode();
        node.type = 0;
        return LoadEffect(path, position, parent, disabieTime, node, rotationY);
    }

    /// <summary>
    /// Type 4: the effect sits at a local position and shrinks as start and end move apart.
    /// </summary>
    public string PlayScaleEffct(string path, Vector3 position, Transform start, Transform end, Transform parent = null,
        float disabieTime = 5.0f, float originalL = 5.0f){
        var node = new EffecstNode();
        node.type = 4;
        node.start = start;
        node.end = end;
        node.originalL = originalL;
        return LoadEffect(path, position, parent, disabieTime, node);
    }

    /// <summary>
    /// The effect is parented to the default effect parent at zero; only link types 1, 2 and 3 are
    /// handled each frame.
    /// </summary>
    public string PlayLinkEffect(string path, Transform start, Transform end, int linkType = 1,
        float originalL = 5.0f, float disabieTime = 5.0f, bool alpha = false){
        var node = new EffecstNode();
        node.start = start;
        node.end = end;
        node.type = linkType;
        node.originalL = originalL;
        node.alphaTween = alpha;
        return LoadEffect(path, Vector3.zero, null, disabieTime, node);
    }

    /// <summary>
    /// Control points are drawn at random within offs of start and end on each axis, e.g. offs 2
    /// with start at the origin gives each pos1 axis in [-2,2]. The expiry is -1, so only arrival
    /// removes the node.
    /// </summary>
    public string PlayBezierMove(string path, Transform start, Transform end, float offs, float totalTime, UnityAction arriveFun = null){
        EffecstNode node = new EffecstNode();
        node.type = 5;
        node.start = start;
        node.end = end;
        node.totalTime = totalTime;
        node.arriveFun = arriveFun;
        node.pos1 = new Vector3(UnityEngine.Random.Range(start.position.x-offs,start.position.x+offs), UnityEngine.Random.Range(start.position.y-offs,start.position.y+offs),UnityEngine.Random.Range(start.position.z-offs,start.position.z+offs));
        node.pos2 = new Vector3(UnityEngine.Random.Range(end.position.x-offs,end.position.x+offs), UnityEngine.Random.Range(end.position.y-offs,end.position.y+offs), UnityEngine.Random.Range(end.position.z-offs,end.position.z+offs));
        return LoadEffect(path, start.position, null, -1, node);
    }

    /// <summary>
    /// Removal runs before drawing, so a node deleted this tick is not moved.
    /// </summary>
    void Update(float deltaTime, float time){
        UpdateRemove(deltaTime, time);
        UpdateDraw(deltaTime, time);
    }

    /// <summary>
    /// Returns null both for an unknown key and for an effect whose object is still loading.
    /// </summary>
    public EffecstNode GetEffect(string etKey){
        EffecstNode thNode = null;
        if(totaoEfts.TryGetValue(etKey, out thNode) && thNode.isDone){
            return thNode;
        }
        return null;
    }

    public void DeleteEffect(string etKey){
        EffecstNode thNode = null;
        if(totaoEfts.TryGetValue(etKey, out thNode)){
            DisposeOne(thNode);
        }
        totaoEfts.Remove(etKey);
    }

    /// <summary>
    /// Returns the object to the Effect pool under its path and drops the node's transform
    /// references.
    /// </summary>
    void DisposeOne(EffecstNode etNode){
        if(etNode.load != null){
            etNode.load.onComplete = null;
        }
        if(etNode.transform != null){
            GopManager.Instance.TryGet(GopManager.Effect).Release(etNode.transform.gameObject, etNode.path);
            etNode.transform = null;
        }
        etNode.start = null;
        etNode.end = null;
    }

    public void DeleteAll(){
        foreach(var item in totaoEfts){
            DisposeOne(item.Value);
        }
        totaoEfts.Clear();
        if(totaoEfts.Count != 0){
            FightFrameUtil.instance.Remove(frame_num);
            frame_num = 0;
        }
    }

    /// <summary>
    /// Puts the effect at start, turns it toward end and stretches it by distance over originalL.
    /// For example, distance 10 with originalL 5 gives scale 2, on z for type 1 and on y for type
    /// 2.
    /// </summary>
    public void HandEffect_1(EffecstNode node){
        Vector3 a = node.start.position;
        Vector3 b = node.end.position;
        node.transform.position =  a;
        node.transform.LookAt(node.end);
        var dis = Vector3.Distance(a,b);
        var scaleRate = dis/node.originalL;
        if(node.type == 1){
            node.transform.localScale = new Vector3(1,1,scaleRate);
        }else if(node.type == 2){
            node.transform.localScale = new Vector3(1,scaleRate,1);
        }
    }

    /// <summary>
    /// Finds a LineRenderer in the children, or adds one, and caches it on the node for later
    /// frames.
    /// </summary>
    public void HandEffect_2(EffecstNode node){
        if(node.lineRender == null){
            node.lineRender = node.transform.GetComponentInChildren<LineRenderer>();
            if(node.lineRender == null)
                node.lineRender = node.transform.gameObject.AddComponent<LineRenderer>();
        }
        if(node.alphaTween){
            Vector3 a = node.start.position;
            Vector3 b = node.end.position;
            int length = node.lineRender.colorGradient.alphaKeys.Length;
            var dis = Vector3.Distance(a,b);
            // Alpha is originalL over distance, capped at 1. For example, originalL 5 and distance
            // 10 gives 0.5; any distance under 5 gives full opacity.
            var scaleRate = Mathf.Clamp01(node.originalL/dis);
            for(int i = 0; i<length; i++){
                node.lineRender.startColor = new Color(1,1,1,scaleRate);
                node.lineRender.endColor = new Color(1,1,1,scaleRate);
            }
        }
        // Both ends are reset from the live world positions every tick, so the line follows moving
        // targets.
        node.lineRender.positionCount = 2;
        node.lineRender.SetPosition(0, node.start.position);
        node.lineRender.SetPosition(1, node.end.position);
    }

    /// <summary>
    /// Scales all axes by originalL over distance, capped at 1. For example, 5 over 20 gives 0.25,
    /// so the effect shrinks as the ends separate but never grows past its own size.
    /// </summary>
    public void HandEffect_3(EffecstNode node){
        Vector3 a = node.start.position;
        Vector3 b = node.end.position;
        var dis = Vector3.Distance(a,b);
        var scaleRate = Mathf.Clamp01(node.originalL/dis);
        node.transform.localScale = new Vector3(scaleRate,scaleRate,scaleRate);
    }

    public void HandBezierMove(EffecstNode node){
        // Time counts from OnLoadDone, not from the play call, so a slow bundle load does not
        // shorten the flight.
        float time = Time.time-node.startTime;
        // Start and end are read live each tick, while the control points stay fixed from the play
        // call.
        List<Vector3> points = new List<Vector3>(){
            node.start.position,node.pos1, node.pos2, node.end.position
        };
        var vPos = BezierUtil.Bezier(time,node.totalTime, points);
        node.transform.position = vPos;
        // Once elapsed time passes totalTime, the effect snaps to end and the arrival callback
        // runs once, then is cleared.
        if(time > node.totalTime){
            node.transform.position = points[points.Count - 1];
            node.arrive = true;
            if(node.arriveFun != null){
                node.arriveFun();
                node.arriveFun = null;
            }
        }
    }




    /// <summary>
    /// Every live node, keyed by the string returned to callers.
    /// </summary>
    private Dictionary<string, EffecstNode> totaoEfts = new Dictionary<string, EffecstNode>();
    /// <summary>
    /// A reused buffer, so no new list is allocated each tick.
    /// </summary>
    List<KeyValuePair<string, EffecstNode>> drawItems = new List<KeyValuePair<string, EffecstNode>>();
    void UpdateDraw(float deltaTime, float time){
        if(totaoEfts.Count == 0){
            return;
        }
        // Drawn from a copy: an arrival callback may play or delete effects, which changes the dictionary.
        drawItems.Clear();
        drawItems.AddRange(totaoEfts);
        foreach(var item in drawItems){
            // A null transform means the object is still loading, or failed to instantiate, so the
            // node is skipped.
            if(item.Value.transform != null){
                if(item.Value.type == 1 || item.Value.type == 2){
                    HandEffect_1(item.Value);
                }else if(item.Value.type == 3){
                    HandEffect_2(item.Value);
                }else if(item.Value.type == 4){
                    HandEffect_3(item.Value);
                }else if(item.Value.type == 5){
                    HandBezierMove(item.Value);
                }
            }
        }
    }

    /// <summary>
    /// Starts the node's clock and applies the current quality level, both through any
    /// XEffectVisible in the children and through an ETQualityAgent that is added if missing.
    /// </summary>
    protected void OnLoadDone(EffecstNode node){
        int qLevel = (int)QualityManager.currentLevel;
        node.startTime = Time.time;

        XEffectVisible xv = node.transform.gameObject.GetComponentInChildren<XEffectVisible>();
        if (xv != null){
            xv.entityType = 0;
            xv.UpdateQaulity(qLevel);
        }

        // 让该物体根据特效品质进行显隐控制与特效控制
        ETQualityAgent agent = node.transform.gameObject.GetComponent<ETQualityAgent>();
        if (agent == null)
        {
            agent = node.transform.gameObject.AddComponent<ETQualityAgent>();
        }
        agent.belongType = 0;
        agent.ShowByQuality(qLevel, false);
    }

    /// <summary>
    /// etNode is dereferenced, so callers must pass a node. It is stored before any async load, so
    /// the key can be deleted while loading.
    /// </summary>
    private string LoadEffect(string path, Vector3 position, Transform parent = null,
        float disabieTime = -1, EffecstNode etNode = null, float rotationY = 0){
        if(parent == null){
            parent = SelneRo.Mapfting.MapFtingPro.instance.effectParent;
        }

        id++;
        string key = path+"_"+id;
        GameObjectPool gop = GopManager.Instance.TryGet(GopManager.Effect);
        GameObject effectObj = gop.Get(path, false);
        etNode.key = key;
        etNode.path = path;
        // The expiry is now plus the duration, e.g. 100 plus 5 gives 105. The -1 case is restored
        // so the sentinel is not turned into a real time.
        etNode.disabieTime = Time.time+disabieTime;
        if(disabieTime == -1){
            etNode.disabieTime = - 1;
        }
        totaoEfts.Add(key, etNode);
        if(effectObj == null){
            AssetManagement.AssetInternalLoader am_load = AssetManagement.AssetManager.Instance.LoadBundleAsset(path, typeof(GameObject));
            am_load.onComplete = (AssetManagement.AssetInternalLoader load)=>{
                effectObj =  load.Instantiate<GameObject>(parent);
                // isDone is set even when Instantiate yields null. Such a node keeps a null
                // transform and is never drawn.
                etNode.isDone = true;
                if (effectObj!= null ) 
                {
                    etNode.transform = effectObj.transform;
                    effectObj.transform.SetParentOEx(parent);
                    effectObj.transform.localPosition = position;
                    effectObj.transform.localRotation =  Quaternion.Euler(0, rotationY, 0);
                    effectObj.SetActive(true);
                    effectObj.transform.SetLayer(layerNum, true);
                    OnLoadDone(etNode);
                }
            };
            etNode.load = am_load;
        }else{
            etNode.isDone = true;
            etNode.transform = effectObj.transform;
            effectObj.transform.SetParentOEx(parent);
            effectObj.transform.localPosition = position;
            effectObj.transform.localRotation = Quaternion.Euler(0, rotationY, 0);
            OnLoadDone(etNode);
            //复用池中特效时， 不进行销毁 让其自动回收
            effectObj.SetActive(true);
            effectObj.transform.SetLayer(layerNum, true);
        }
        // A frame_num of 0 means Update is not registered, so one registration serves all nodes
        // until the dictionary empties.
        if(frame_num == 0){
            frame_num = FightFrameUtil.instance.AddEvent(Update, true);
        }
        return key;
    }

    private int frame_num;
    List<string> needMove = new List<string>();
    /// <summary>
    /// Keys are collected first, because DeleteEffect removes entries and the dictionary cannot
    /// change while it is enumerated.
    /// </summary>
    void UpdateRemove(float deltaTime, float time){
        if(totaoEfts.Count == 0){
            if(frame_num != 0){
                FightFrameUtil.instance.Remove(frame_num);
                frame_num = 0;
            }
            return;
        }
        needMove.Clear();
        foreach(var item in totaoEfts){
            // && binds tighter than ||, so a node goes if it arrived, or if it has an expiry that
            // has passed.
            if(item.Value.arrive || item.Value.disabieTime != -1 && time > item.Value.disabieTime){
                needMove.Add(item.Value.key);
            }
        }
        for(int i = 0; i<needMove.Count; i++){
            DeleteEffect(needMove[i]);
        }
        needMove.Clear();
    }
    #endregion
    
}
