/*
 * Lets the user drag a target along the lower half of a circle of radius distance and turns the
 * swept angle into a 0–1 progress value. Update starts a drag when the left button goes down on
 * the target. Each frame it then either runs the automatic sweep set up by PlayAutoMove, or
 * returns a released target to the start and follows the mouse. Progress changes feed
 * onValueChanged and the material's _Range, while a TimerManager tick lowers circleValue into
 * _ShowRange. Reaching targetAngle within one degree sets isEnd and fires onEnd, and Reset makes
 * the control draggable again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XGUI;

public class CircleDraw : MonoBehaviour
{
    /// <summary>
    /// Anchored position of this object, captured in Start and used as the circle centre when
    /// mapping mouse and auto positions to an x offset.
    /// </summary>
    Vector3 orginPoint;
    public GameObject target;
    public RectTransform baseRect;
    public float resetSpeed = 100f;
    public float distance;
    bool canDrag;
    bool isEnd;

    public Image circleImage;//进度条贴图的image
    public float circleValue = 0.2f;//百分比
    private float currentValue;
    int m_TimeId;

    //拖拽游戏物体回调
    public UnityAction onDragUp;
    public UnityAction onDragDown;
    //进度条结束回调
    public UnityAction onEnd;
    public UnityAction<float> onValueChanged;


    Camera uiCamera;

    void Start()
    {
        Vector2 vec2 = gameObject.GetComponent<RectTransform>().anchoredPosition;
        orginPoint = new Vector3(vec2.x, vec2.y, 0);
        // Reference direction for every angle measurement. For an unrotated object the start point
        // at -distance on x measures 0° and the point at +distance measures 180°.
        startDir = -gameObject.transform.right;

        target.transform.localPosition = new Vector3(-distance, 0, 0);
        autoPos = target.transform.localPosition;

        // Only a camera named GUICamera_3D is accepted. If none exists, uiCamera stays null, which
        // ScreenPointToLocalPointInRectangle treats as a screen-space overlay canvas.
        if (uiCamera == null)
        {
            Camera[] cameras = Camera.allCameras;
            foreach (Camera c in cameras)
            {
                if (c.name == "GUICamera_3D")
                {
                    uiCamera = c;
                    break;
                }
            }
        }

        InitCircleMat();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A drag starts only when the raycast hits the target object itself, not one of its
            // children.
            if (IsPointerOverGameObject(Input.mousePosition, target))
            {
                canDrag = true;
                if (onDragDown != null)
                {
                    onDragDown();
                }
            }
        }
        // onDragUp fires on every left-button release, even when no drag was in progress.
        if (Input.GetMouseButtonUp(0))
        {
            if (onDragUp != null)
            {
                onDragUp();
            }
            canDrag = false;
        }

        // While an automatic sweep is active, the return to start and manual dragging are both
        // skipped for the frame.
        if (isAuto)
        {
            AutoMove();
            return;
        }

        OnUp();
        DragGoods();
    }

    private Vector3 currentPos = Vector3.zero;
    void OnUp()
    {
        if (target == null)
            return;

        // Runs after release only while progress is above zero and not finished. It puts the
        // target back at the start point, measures the angle from the origin point, and zeroes it
        // once it is within one degree of the start direction.
        if (canDrag == false && isEnd == false && currentAngle > 0)
        {
            target.transform.localPosition = new Vector3(-distance, 0, 0);

            Vector3 pos = target.transform.localPosition;
            if (pos.y > 0)
            {
                currentPos.x = pos.x + Time.deltaTime * resetSpeed;
                if (Mathf.Abs(currentPos.x) > distance)
                {
                    currentPos.x = distance;
                }
                float x = Mathf.Abs(currentPos.x);
                currentPos.y = Mathf.Sqrt((distance * distance) - (x * x));
            }
            else
            {
                currentPos.x = pos.x - Time.deltaTime * resetSpeed;
                if (Mathf.Abs(currentPos.x) > distance)
                {
                    currentPos.x = -distance;
                }
                float x = Mathf.Abs(currentPos.x);
                currentPos.y = -Mathf.Sqrt((distance * distance) - (x * x));
            }

            target.transform.localPosition = currentPos;


            currentDir = currentPos - orginPoint;

            currentAngle = Vector2.Angle(currentDir, startDir);
            if (currentAngle <= 1 && currentAngle >= -1)
            {
                currentAngle = 0;
                currentPos.x = -distance;
                currentPos.y = orginPoint.y;

                target.transform.localPosition = currentPos;
            }
        }
    }

    void DragGoods()
    {
        if (canDrag == false)
            return;

        if (target == null)
            return;

        if (isEnd)
            return;


        Vector2 moveUpPos;
        // The mouse is converted into baseRect's local space. Only its x offset from the centre is
        // used, and y is recomputed so the target stays on the circle.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(baseRect, Input.mousePosition, uiCamera, out moveUpPos);
        float x = Mathf.Abs(moveUpPos.x - orginPoint.x);
        // Past the circle's edge the target pins to the left or right end of the diameter, with y
        // at 0.
        if (x > distance)
        {
            if (moveUpPos.x > orginPoint.x)
                currentPos.x = distance;
            else
                currentPos.x = -distance;
            currentPos.y = 0;
        }
        else
        {
            currentPos.x = moveUpPos.x - orginPoint.x;
            // Example: distance 100 and an x offset of 60 give y = -sqrt(10000 - 3600) = -80.
            // Against a start direction of (-1, 0) that point is about 126.9° away, so progress is
            // 126.9 / 180 ≈ 0.705.
            currentPos.y = -Mathf.Sqrt((distance * distance) - (x * x));
        }

        target.transform.localPosition = currentPos;
        currentDir = currentPos;
        currentAngle = Vector2.Angle(currentDir, startDir);
        // Within one degree of targetAngle the drag ends and the angle snaps to targetAngle, so
        // the value below becomes exactly 1. isEnd then blocks further drags until Reset.
        if (currentAngle <= targetAngle + 1 && currentAngle >= targetAngle - 1)
        {
            isEnd = true;
            canDrag = false;
            currentAngle = targetAngle;

            if (onEnd != null)
            {
                onEnd();
            }
        }

        float value = currentAngle / targetAngle;
        // Updates are throttled to changes above 0.01 and happen only when a listener is attached.
        // Without onValueChanged the material is not updated either.
        if (onValueChanged != null && Mathf.Abs(value - currentValue) > 0.01f)
        {
            currentValue = currentAngle / targetAngle;

            onValueChanged(currentValue);

            DragCircleUV(currentValue);
        }
    }

    Material m_AdditiveMaterial;

    /// <summary>
    /// The additive material is created once, on the first call that finds the shader, and reused
    /// afterwards.
    /// </summary>
    void InitCircleMat()
    {
        if (circleImage == null)
            return;

        if (m_AdditiveMaterial == null)
        {
            Shader shader = XShader.GetShader("X_Shader/G_GUI/EffectAdditive");
            if (shader)
            {
                m_AdditiveMaterial = new Material(shader);
            }
        }

        circleImage.material = m_AdditiveMaterial;
    }

    /// <summary>
    /// Each tick lowers circleValue by 0.015 and writes it to _ShowRange. At zero the timer is
    /// removed and m_TimeId returns to 0, so a later drag step can start a new one.
    /// </summary>
    void OnTimer()
    {
        circleValue -= 0.015f;

        m_AdditiveMaterial.SetFloat("_ShowRange", circleValue);

        if (circleValue <= 0.0f)
        {
            circleValue = 0.0f;
            TimerManager.DelTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    /// <summary>
    /// 拖动进度条
    /// </summary>
    /// <param name="value"></param>
    void DragCircleUV(float value)
    {
        if (circleImage == null || m_AdditiveMaterial == null)
        {
            return;
        }

        m_AdditiveMaterial.SetFloat("_Range", value);

        // Each progress step adds 0.03 while each timer tick removes 0.015. So _ShowRange rises
        // while the user drags quickly and fades once dragging stops.
        circleValue += 0.03f;

        // An m_TimeId of 0 means no decay timer is running, so a running timer is not registered
        // twice.
        if (m_TimeId == 0)
        {
            TimerManager.DelTimer(m_TimeId);
            m_TimeId = TimerManager.AddTimer(new TimerManager.Tick(OnTimer), 0.01f, -1, 0.2f, true);
        }
    }

    Vector3 autoPos;
    float AutoMoveSpeed;
    bool isAuto;
    bool canAutoMove;
    /// <summary>
    /// Moves a virtual x position at AutoMoveSpeed units per second and maps it onto the same lower
    /// semicircle as a drag. Unlike dragging, it reports nothing through onValueChanged.
    /// </summary>
    void AutoMove()
    {
        if (target == null)
            return;

        if (canAutoMove == false)
            return;

        autoPos += new Vector3(AutoMoveSpeed * Time.deltaTime, 0, 0);

        Vector3 moveUpPos = autoPos;


        float x = Mathf.Abs(moveUpPos.x - orginPoint.x);
        if (x > distance)
        {
            if (moveUpPos.x > orginPoint.x)
                currentPos.x = distance;
            else
                currentPos.x = -distance;
            currentPos.y = 0;
        }
        else
        {
            currentPos.x = moveUpPos.x - orginPoint.x;
            currentPos.y = -Mathf.Sqrt((distance * distance) - (x * x));
        }

        target.transform.localPosition = currentPos;
        currentDir = currentPos;
        currentAngle = Vector2.Angle(currentDir, startDir);
        if (currentAngle <= targetAngle + 1 && currentAngle >= targetAngle - 1)
        {
            isEnd = true;
            currentAngle = targetAngle;
            canAutoMove = false;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }

    /// <summary>
    /// Starts a sweep from the start point toward targetAngle. The new targetAngle also applies to
    /// later drags, and isAuto is not cleared by Reset, so manual dragging stays skipped
    /// afterwards.
    /// </summary>
    public void PlayAutoMove(float moveSpeed, float targetAngle)
    {
        this.targetAngle = targetAngle;

        AutoMoveSpeed = moveSpeed;
        autoPos = new Vector3(-distance, 0, 0);
        isAuto = true;
        canAutoMove = true;
    }

    Vector2 startDir;
    Vector2 currentDir;

    private float targetAngle = 180;//图片旋转的角度，用这个来计算value
    private float currentAngle;//图片旋转的角度，用这个来计算value

    /// <summary>
    /// Raycasts through every EventSystem raycaster at the given screen point and reports whether
    /// any hit is exactly go.
    /// </summary>
    bool IsPointerOverGameObject(Vector2 mousePosition, GameObject go)
    {
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)
        {
            position = mousePosition
        };

        System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> raycastResults = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, raycastResults);

        if (raycastResults.Count > 0)
        {
            foreach (var go2 in raycastResults)
            {
                if (go2.gameObject.Equals(go))
                    return true;
            }
        }
        return false;
    }

    public void ClearTimer()
    {
        TimerManager.DelTimer(m_TimeId);
        m_TimeId = 0;
    }

    /// <summary>
    /// Returns the control to its initial state and stops the decay timer. targetAngle and the
    /// auto-move settings are kept.
    /// </summary>
    public void Reset()
    {
        canDrag = false;
        isEnd = false;

        currentAngle = 0f;
        currentValue = 0f;

        currentPos = new Vector3(-distance, 0, 0);
        target.transform.localPosition = currentPos;

        ClearTimer();
    }

    /// <summary>
    /// Drops the listeners and removes the timer so TimerManager no longer calls OnTimer on this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        onDragUp = null;
        onDragDown = null;
        onEnd = null;
        onValueChanged = null;

        ClearTimer();
    }
}
