/*
 * Drives floating HUD text, such as damage numbers: Create takes a pooled text object from the
 * parent HUDFloatRoot, sets its font, colours, random offset and speed factors, and queues it in
 * the active list. An outside caller then runs XUpdate each frame with a delta and a time. XUpdate
 * fades each object, moves it along its direction using the animation curves, and places it over
 * its target. Objects that are null or faded out go back to the same pool.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using PelviZa;

public class HUDTextGroup : MonoBehaviour
{
    /// <summary>
    /// Each field from here to the colours is copied onto an object at Create time or read on every
    /// XUpdate.
    /// </summary>
    public string className;

    public int destroyTime = 30;

    public AnimationCurve speedCurve = AnimationCurve.Linear(0f, 0.0f, 3f, 40f);

    public AnimationCurve scaleCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);

    public float fadeDelayTime = 0f;

    /// <summary>
    /// XUpdate scales this by 0.01, so the range gives an alpha loss of 1 to 1000 per second.
    /// </summary>
    [Range(100, 100000)]
    public float fadeSpeed = 100f;

    public AnimationCurve xOffsetCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);

    public bool fllowTarget = true;

    public Vector3 offsetS = Vector3.zero;

    public Vector3 offsetE = Vector3.zero;

    public float floatSpeed = 20;

    /// <summary>
    /// Shared scratch value that each object in the loop overwrites from speedCurve before using
    /// it.
    /// </summary>
    private float moveSpeed = 0f;

    public float yAcceleration = 0F;

    public float yAccelerationScaleFactor = 0F;

    public bool autoDirection = true;

    public enum Direction
    {
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4,
        LeftUp = 5,
        RightUp = 6,
        LeftDown = 7,
        RightDown = 8,
    }
    public Direction direction = Direction.Up;

    [HideInInspector]
    public HUDFloatRoot hudFloatRoot;

    /// <summary>
    /// Text objects currently shown, in creation order; only XUpdate removes entries, and only
    /// after recycling them.
    /// </summary>
    private List<HUDTextObject> m_ActivedList = new List<HUDTextObject>();

    private RectTransform m_RectTransform;

    public int fontSize = 50;

    public Color fontColor = Color.white;

    public Color fontColor2 = Color.black;


    //float 倍数
    public float offSetmovX = 1f;
    public float offSetmovY = 1f;

    /// <summary>
    /// The pool owner can be set in the inspector; otherwise it is looked up on this object or its
    /// parents, because GetTextObject and RecycleTextObject both need it.
    /// </summary>
    private void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
        if (!hudFloatRoot)
            hudFloatRoot = m_RectTransform.GetComponentInParent<HUDFloatRoot>();
    }

    

    public TMP_SpriteAsset SpriteAsset;
    /// <summary>
    /// An object whose time is still before its startTime is left untouched.
    /// </summary>
    public void XUpdate(float deltaTime,float time)
    {
        int actived = m_ActivedList.Count;
        if (!isActiveAndEnabled || actived < 1)
            return;

        HUDTextObject obj = null;

        // Alpha lost this frame, e.g. deltaTime 0.02 and fadeSpeed 100 give 0.02, so alpha drops
        // from 1 past the 0.1 cutoff in about 45 frames once fadeDelayTime has passed.
        var fAlp = deltaTime * (fadeSpeed * 0.01f);

        // Iterates backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = actived - 1; i >= 0; i--)
        {
            obj = m_ActivedList[i];

            if (obj.IsNull())
            {
                RecycleTextObject(obj);
                m_ActivedList.RemoveAt(i);
                continue;
            }

            if (time < obj.startTime)
                continue;

            if ((time - obj.startTime) > fadeDelayTime)
                obj.alpha -= fAlp;
            if (obj.alpha <= 0.1f)
            {
                RecycleTextObject(obj);
                m_ActivedList.RemoveAt(i);
                continue;
            }

            float ly = obj.movY;
            float lx = obj.movX;
            float bs = 0.25f;

            // yquickness multiplies every vertical step, so with yAcceleration and
            // yAccelerationScaleFactor both 0 the text never moves vertically.
            obj.yquickness += deltaTime * obj.yquicknessScaleFactor;

            var t = time - obj.startTime;
            // With the default curve (0 to 40 over 3 s) and floatSpeed 20, t = 1.5 gives moveSpeed
            // 20 * 20 = 400.
            this.moveSpeed = speedCurve.Evaluate(t) * floatSpeed;
            var lscaleRatio = scaleCurve.Evaluate(t);
            var offsetX = xOffsetCurve.Evaluate(t);

            Vector3 toWorldPoint;

            // The live target is followed only if the group allows it and the target still exists;
            // otherwise the position captured at Create is used.
            if (fllowTarget && obj.fllowTarget)
            {
                toWorldPoint = obj.fllowTarget.position;
            }
            else
            {
                toWorldPoint = obj.startPos;
            }

            // The anchor is taken into this RectTransform's local space through the HUD camera
            // that obj.cameraIdx selects, so the tests below are relative to the group's origin.
            toWorldPoint = m_RectTransform.GetWorldPointToLocalPoint(toWorldPoint, GMEntityManager.camerasHUD[obj.cameraIdx]);

            {
                // A point right of the origin turns left-going directions to the right, and any
                // other point turns right-going ones to the left; Up and Down are unchanged. The
                // result is stored on the object, so it carries into later frames.
                if (autoDirection)
                {
                    if (toWorldPoint.x > 0)
                    {
                        if (obj.direction == Direction.LeftUp)
                            obj.direction = Direction.RightUp;
                        if (obj.direction == Direction.LeftDown)
                            obj.direction = Direction.RightDown;
                        if (obj.direction == Direction.Left)
                            obj.direction = Direction.Right;
                    }
                    else
                    {
                        if (obj.direction == Direction.Right)
                            obj.direction = Direction.Left;
                        if (obj.direction == Direction.RightDown)
                            obj.direction = Direction.LeftDown;
                        if (obj.direction == Direction.RightUp)
                            obj.direction = Direction.LeftUp;

                    }
                }

                var offset = obj.offset;
                // For left-going directions only this frame's copy of the random offset is
                // mirrored on x, so it sits on the same side the text moves toward.
                if (autoDirection)
                {
                    if (obj.direction == Direction.LeftUp ||
                        obj.direction == Direction.LeftDown ||
                        obj.direction == Direction.Left)
                        offset.Set(-offset.x, offset.y, offset.z);
                }

                toWorldPoint += offset;

                // xcountervail and ycountervail build up the displacement over frames. The
                // xOffsetCurve value is added once per frame without deltaTime, while speed steps
                // scale by deltaTime, the object's movX/movY, and the 0.25 factor.
                switch (obj.direction)
                {
                    case Direction.Up:
                        obj.ycountervail += deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        break;
                    case Direction.Down:
                        obj.ycountervail -= deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        break;
                    case Direction.Left:
                        obj.xcountervail -= offsetX;
                        obj.xcountervail -= deltaTime * moveSpeed * lx * bs;
                        break;
                    case Direction.Right:
                        obj.xcountervail += offsetX;
                        obj.xcountervail += deltaTime * moveSpeed * lx * bs;
                        break;
                    case Direction.RightUp:
                        obj.xcountervail += offsetX;
                        obj.ycountervail += deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        obj.xcountervail += deltaTime * moveSpeed * lx * bs;
                        break;
                    case Direction.RightDown:
                        obj.xcountervail += offsetX;
                        obj.ycountervail -= deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        obj.xcountervail += deltaTime * moveSpeed * lx * bs;
                        break;
                    case Direction.LeftUp:
                        obj.xcountervail -= offsetX;
                        obj.ycountervail += deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        obj.xcountervail -= deltaTime * moveSpeed * lx * bs;
                        break;
                    case Direction.LeftDown:
                        obj.xcountervail -= offsetX;
                        obj.ycountervail -= deltaTime * moveSpeed * ly * bs * obj.yquickness;
                        obj.xcountervail -= deltaTime * moveSpeed * lx * bs;
                        break;
                }

                toWorldPoint.x += obj.xcountervail;
                toWorldPoint.y += obj.ycountervail;
                // Depth is zeroed so the text stays on the canvas plane whatever the conversion
                // returned.
                toWorldPoint.z = 0f;
                obj.rectTransform.localPosition = toWorldPoint;

                // The same vector is reused to hold a uniform scale from scaleCurve.
                toWorldPoint.Set(lscaleRatio, lscaleRatio, lscaleRatio);
                obj.rectTransform.localScale = toWorldPoint;
            }
        }
    }

    private HUDTextObject GetTextObject()
    {
        return hudFloatRoot.GetTextObject();
    }

    private void RecycleTextObject(HUDTextObject textObject)
    {
        hudFloatRoot.RecycleTextObject(textObject);
    }

    /// <summary>
    /// Does nothing while the group is inactive. The starting direction is always the group's
    /// direction field, whatever value is passed in.
    /// </summary>
    public void Create(string text, Transform trans, float fontRatio = 1, int direction = 1, int cameraIdx = 0)
    {
        if (!isActiveAndEnabled)
            return;

        direction = (int)this.direction;

        var go = GetTextObject();
        go.fllowTarget = trans;
        // With no transform the start position falls back to the world origin, and following is
        // off because fllowTarget stays null.
        go.startPos = trans ? trans.position : Vector3.zero;
        go.direction = (Direction)direction;

        go.yquickness = yAcceleration;
        go.yquicknessScaleFactor = yAccelerationScaleFactor;

        go.cameraIdx = cameraIdx;
        // Each axis is drawn independently between offsetS and offsetE, so equal bounds give a
        // fixed offset.
        go.offset.Set(UnityEngine.Random.Range(offsetS.x, offsetE.x), UnityEngine.Random.Range(offsetS.y, offsetE.y), UnityEngine.Random.Range(offsetS.z, offsetE.z));

        go.rectTransform.anchoredPosition = Vector2.zero;

        go.xcountervail = 0;
        go.ycountervail = 0;

        // A multiplier of 1 is kept as is; any other value, e.g. 2, becomes a random factor
        // between 1 and 2 for this object.
        go.movX = offSetmovX;
        if (offSetmovX != 1)
            go.movX = UnityEngine.Random.Range(1f, offSetmovX);

        go.movY = offSetmovY;
        if (offSetmovY != 1)
            go.movY = UnityEngine.Random.Range(1f, offSetmovY);

        // Uses Time.time, so the time XUpdate receives must be on the same clock for fading and
        // curve evaluation to start at zero.
        go.startTime = Time.time;

        // E.g. fontSize 50 with fontRatio 1.3 gives 65.
        go.text.fontSize = (int)Mathf.Round(fontSize * fontRatio);

        go.text.text = text;
        go.alpha = 1;



        if (SpriteAsset)
        {
            go.text.spriteAsset = SpriteAsset;
        }


        // A fontColor2 of exact black means a single colour; any other value turns on a
        // top-to-bottom gradient from fontColor to fontColor2.
        go.text.m_UseSpriteGradient = fontColor2 != Color.black;
        if (go.text.m_UseSpriteGradient)
        {
            go.text.color = Color.white;
            go.text.m_SpriteTopColor = fontColor;
            go.text.m_SpriteBottomColor = fontColor2;
        }
        else
        {

            go.text.color = fontColor;
        }

        m_ActivedList.Add(go);
    }
}
