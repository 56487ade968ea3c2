/*
 * Each button click flips the hidden flag and reapplies it: with isTween set, DOTween moves
 * tweenRect to hidePos or showPos and turns m_Arrow to the matching angle over 0.1 seconds,
 * otherwise m_ActiveObject is toggled and the arrow snaps. Nothing is applied at Start, so the
 * initial layout stands until the first click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class SkillTopButtonHelper : MonoBehaviour {
    private bool m_Hide;
    private Button m_Button;
    public bool isTween;
    public RectTransform tweenRect;
    public Vector2 hidePos;
    public Vector2 showPos;

    public Vector3 arrowHideAngle;
    public Vector3 arrowShowAngle;
    public RectTransform m_Arrow;

    public GameObject m_ActiveObject;

    void Start () {
        m_Button = GetComponent<Button>();
        m_Button.AddClickEvent(OnClick);
    }

    private void OnClick() {
        m_Hide = !m_Hide;
        Refresh();
    }

    private void Refresh() {
        if (isTween) {
            if (tweenRect) tweenRect.DOAnchorPos(m_Hide ? hidePos : showPos, 0.1f);
            if (m_Arrow) m_Arrow.DOLocalRotate(m_Hide ? arrowHideAngle : arrowShowAngle, 0.1f, RotateMode.Fast);
        } else {
            if (m_ActiveObject) m_ActiveObject.SetActive(!m_Hide);
            // This branch uses fixed Z angles, 90 when hidden and 0 when shown, rather than
            // arrowHideAngle or arrowShowAngle.
            if (m_Arrow) m_Arrow.localRotation = Quaternion.Euler(0, 0, m_Hide ? 90 : 0);
        }
    }
}
