/*
 * Drives a dial of eight cells, 45 degrees apart, by rotating _turn: vertical drags spin it, cell
 * taps step it, and releasing a drag snaps it to the nearest 45-degree mark. GetIndex turns the Z
 * angle into a slot from 0 to 7. onEndTurn reports that slot with the last direction (1 or -1)
 * while the dial moves and after each snap, and onMiddleIndex gets a cell number from 1 to 8.
 * UpValue and maxValue are never changed here, yet they gate turning: -1 moves are refused at low
 * UpValue, and +1 moves once UpValue + 4 reaches maxValue.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 用于console 面板选择难度
/// </summary>
public class XSlipTurn : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
{
    int pointIndex;
    public RectTransform _turn;

    public Action<int,int> onEndTurn;

    public Action<int> onMiddleIndex;

    int _angles;
    int _anglesUpdate;

    int _direction;

    public int UpValue = -1;

    public int maxValue = -1;

    float _input;
    float _inputUpdate;

    float _DragRangeValue;

    void Start()
    {
        cell1.GetComponent<Button>().onClick.AddListener(() => { btnTween(1); });
        cell2.GetComponent<Button>().onClick.AddListener(() => { btnTween(2); });
        cell3.GetComponent<Button>().onClick.AddListener(() => { btnTween(3); });
        cell4.GetComponent<Button>().onClick.AddListener(() => { btnTween(4); });
        cell5.GetComponent<Button>().onClick.AddListener(() => { btnTween(5); });
        cell6.GetComponent<Button>().onClick.AddListener(() => { btnTween(6); });
        cell7.GetComponent<Button>().onClick.AddListener(() => { btnTween(7); });
        cell8.GetComponent<Button>().onClick.AddListener(() => { btnTween(8); });
    }
    void Update()
    {
        turnUpdate();
    }

    void turnUpdate()
    {
        // Runs every frame, so rotations from drags and from tweens both raise onEndTurn whenever
        // the whole-degree angle moves more than 5 from the last reported value. Wrapping from 359
        // to 2 also counts as a change.
        _anglesUpdate = (int)(_turn.transform.eulerAngles.z);
        if (Mathf.Abs(_angles - _anglesUpdate) > 5)
        {
            if (onEndTurn != null)
            {
                onEndTurn(GetIndex(), _direction);
            }
            _angles = _anglesUpdate;
        }
    }

    //滑动坡轮
    public void OnBeginDrag(PointerEventData eventData)
    {
        // _input fixes the direction for the whole drag, and _DragRangeValue bounds how far the
        // drag may travel.
        _input = Input.mousePosition.y;
        _DragRangeValue = Input.mousePosition.y;
        _angles = (int)(_turn.transform.eulerAngles.z);

        _direction = 0;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        _inputUpdate = Input.mousePosition.y;
        // Every drag event past 150 pixels of vertical travel from the start snaps the dial
        // instead of turning it.
        if (Mathf.Abs(_DragRangeValue - Input.mousePosition.y) > 150.0f)
        {
            //滑动值超出范围
            onClicks();
            return;
        }

        int tempPoint = GetIndex();

        if (_inputUpdate > _input)
        {
            if (UpValue + 4 >= maxValue)
            {
                onClicks();
                return;
            }
            // right
            Vector2 a = RectTransformUtility.WorldToScreenPoint(eventData.pressEventCamera, transform.position) - eventData.position;
            Vector2 b = a - eventData.delta;
            _turn.transform.rotation = _turn.transform.rotation * Quaternion.FromToRotation(b, a) * Quaternion.FromToRotation(b, a);
            _direction = 1;
            if (onEndTurn != null)
            {
                onEndTurn(tempPoint, _direction);
            }
        }
        else if (_inputUpdate < _input)
        {
            if (UpValue <= 1)
            {
                onClicks();
                return;
            }
            //left
            Vector2 d = RectTransformUtility.WorldToScreenPoint(eventData.pressEventCamera, transform.position) - eventData.position;
            Vector2 e = d - eventData.delta;
            _turn.transform.rotation = _turn.transform.rotation * Quaternion.FromToRotation(e, d) * Quaternion.FromToRotation(e, d);
            _direction = -1;
            if (onEndTurn != null)
            {
                onEndTurn(tempPoint, _direction);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onClicks();
    }

    int GetIndex()
    {
        pointIndex = 0;
        // Rounds the angle to the nearest 45 degrees. z 100 gives 2 with 10 left over, so slot 2.
        // z 340 gives 7 with 25 left over, which rounds up to 8 and wraps to slot 0.
        float r1 = Mathf.Floor(_turn.transform.eulerAngles.z / 45f);
        if (r1 == -1)
        {
            r1 = 0;
        }
        float r2 = _turn.transform.eulerAngles.z % 45f;
        if (r2 >= 22.5f)
        {
            r2 = 45 - r2;
            r1++;
        }
        pointIndex = (int)r1;
        if (pointIndex == 8)
        {
            pointIndex = 0;
        }
        return pointIndex;
    }

    void onClicks()
    {
        float r1 = Mathf.Floor(_turn.transform.eulerAngles.z / 45f);
        float r2 = _turn.transform.eulerAngles.z % 45f;
        if (r2 >= 22.5f)
        {
            r2 = 45 - r2;
            r1++;
        }
        // Rotates to the nearest mark over 0.03 s per degree of distance: z 130 rounds up to 135
        // over 0.15 s, and z 100 rounds down to 90 over 0.3 s.
        DOTweenXExtension.DORotateZ(_turn.transform, r1 * 45, r2 * 0.03f, RotateMode.Fast).OnComplete(() =>
        {
            if (onEndTurn != null)
            {
                int index = GetIndex();
                onEndTurn(index, _direction);

                if (onMiddleIndex != null)
                {
                    // Shifts the slot by 3 into the 1-to-8 cell range: slot 6 gives 9, which wraps
                    // to 1. This only fires when onEndTurn is also set.
                    int fixIndex = index + 1 + 2;
                    if (fixIndex > 8)
                    {
                        fixIndex -= 8;
                    }
                    onMiddleIndex(Mathf.Abs(fixIndex));
                }
            }
        });
    }

    public Transform cell1;
    public Transform cell2;
    public Transform cell3;
    public Transform cell4;
    public Transform cell5;
    public Transform cell6;
    public Transform cell7;
    public Transform cell8;
    void btnTween(int index)
    {
        int clickIndex = index;
        // GetIndex is 0-based, so adding 1 matches the 1-to-8 numbers passed by the cell buttons.
        int currentIndex = GetIndex() + 1;
        if (onMiddleIndex!=null)
        {
            onMiddleIndex(Mathf.Abs(clickIndex));
        }
        // The gap between the tapped cell and the current cell picks the move. A gap of 0 turns
        // back 90 (45 when UpValue is 2), and 1 or 7 turns back 45. A gap of 3 or 5 turns forward
        // 45, and 4 turns forward 90 (45 when one step from the limit). A gap of 2 or 6 only
        // reports onMiddleIndex.
        if (Mathf.Abs(currentIndex - clickIndex) == 0)
        {
            int rb = 0;
            float rd = 0;
            if (UpValue == 1)
            {
                return;
            }
            if (UpValue == 2)
            {
                rb = 45;
                rd = 0.25f;
            }
            else
            {
                rb = 90;
                rd = 0.5f;
            }
            _direction = -1;
            DOTweenXExtension.DORotateZ(_turn.transform, _turn.transform.eulerAngles.z - rb, rd, RotateMode.Fast);
        }
        else if (Mathf.Abs(currentIndex - clickIndex) == 1 || Mathf.Abs(currentIndex - clickIndex) == 7)
        {
            if (UpValue == 1)
            {
                return;
            }
            _direction = -1;
            DOTweenXExtension.DORotateZ(_turn.transform, _turn.transform.eulerAngles.z - 45, 0.25f, RotateMode.Fast);
        }
        else if (Mathf.Abs(currentIndex - clickIndex) == 3 || Mathf.Abs(currentIndex - clickIndex) == 5)
        {
            if (UpValue + 4 >= maxValue)
            {
                return;
            }
            _direction = 1;
            DOTweenXExtension.DORotateZ(_turn.transform, _turn.transform.eulerAngles.z + 45, 0.25f, RotateMode.Fast);
        }
        else if (Mathf.Abs(currentIndex - clickIndex) == 4)
        {
            int rb = 0;
            float rd = 0;
            if (UpValue + 4 >= maxValue)
            {
                return;
            }
            if (UpValue + 4 == maxValue - 1)
            {
                rb = 45;
                rd = 0.25f;
            }
            else
            {
                rb = 90;
                rd = 0.5f;
            }
            _direction = 1;
            DOTweenXExtension.DORotateZ(_turn.transform, _turn.transform.eulerAngles.z + rb, rd, RotateMode.Fast);
        }
    }
}
