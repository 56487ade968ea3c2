/*
 * Runs one endless DOTween loop on its own GameObject, chosen by m_AnimLoopType: a local X or Y
 * move by offset, a local Z rotation by offset, or an Image color fade to end_color. The tween is
 * built once, on the first enable. After that it is paused and resumed as the object is disabled
 * and enabled. InitAnim kills it and builds a new one from the current state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimLoop : MonoBehaviour
{
    Tweener tweener;
    public float offset = -6;
    public Color end_color = Color.white;
    public float time = 0.8f;
    public LoopType looptime = LoopType.Yoyo;
    Transform animGo;
    Image animImage;
    public AnimLoopType m_AnimLoopType;
    public enum AnimLoopType
    { 
        MoveX, MoveY, Fade, RotateZ,
    }

    public Transform AnimGo
    {
        get
        {
            if (animGo == null)
            {
                animGo = transform;
            }
            return animGo;
        }
    }

    public Image AnimImage {
        get {
            if (animImage == null)
            {
                animImage = GetComponent<Image>();
            }
            return animImage;
        }
    }
    
    void OnEnable()
    {
        if (tweener == null)
        {
            if (m_AnimLoopType == AnimLoopType.MoveX)
            {
                // The target is measured from the position at build time, so with offset -6 and x
                // at 10 the loop runs between 10 and 4.
                tweener = AnimGo.DOLocalMoveX(AnimGo.localPosition.x + offset, time, false);
            }
            else if (m_AnimLoopType == AnimLoopType.MoveY)
            {
                tweener = AnimGo.DOLocalMoveY(AnimGo.localPosition.y + offset, time, false);
            }
            else if (m_AnimLoopType == AnimLoopType.RotateZ)
            {
                tweener = DOTweenXExtension.DOLocalRotateZ(AnimGo, AnimGo.localEulerAngles.z + offset, time, RotateMode.Fast);
            }
            else
            {
                tweener = AnimImage.DOColor(end_color, time);
            }
            // A loop count of -1 means the tween never ends. It is paused right away so that only
            // the Play call below starts it.
            tweener.SetLoops(-1, looptime);
            tweener.Pause();
        }

        if (tweener != null)
        {
            tweener.Play();
        }
    }
    void OnDisable()
    {
        if (tweener != null)
        {
            tweener.Pause();
        }
    }

    public void InitAnim()
    {
        OnDestroy();
        OnEnable();
    }
    void OnDestroy()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }
}
