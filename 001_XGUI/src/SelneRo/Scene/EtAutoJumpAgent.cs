/*
 * Turns trigger contacts into jumps for one moving transform, handling two kinds of link: a
 * SkipTriggerScript off-mesh link with jump ids, and AutoJumpLinks that may chain within an
 * AutoJumpGroup. Starting a jump locks and halts the EtMoveAgent, turns the transform toward or
 * away from the landing point and raises LaunghJump or LaunghJump2 so the caller can play it;
 * StopJump must then be called to unlock movement. The last start and end triggers are remembered
 * so the same link, or its reverse on landing, does not fire again, and Update forgets them once
 * the transform is more than 2 units from the last end trigger while not jumping.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelneRo.Scene
{
public class EtAutoJumpAgent
{
    public bool isGroupJump
    {
        get
        {
            return lastGroup != null;
        }
    }

    public bool lastSkip
    {
        get
        {
            // With no active group nothing is left to chain, so this counts as finished; otherwise
            // the group's jumpFinish decides.
            if (lastGroup == null)
            {
                return true;
            }
            return lastGroup.jumpFinish;
        }
    }

    Transform m_transfrom;
    public Vector3 endPos;
    private bool m_isJumpping;
    public ActionX<string> LaunghJump;
    public ActionX<int> LaunghJump2;
    /// <summary>
    ///   <para>0：动画太僵硬，为衔接更好的游戏体验，已代码方式对角色进行控制</para>
    /// </summary>
    public int entityType = -1;
    private AutoJumpGroup lastGroup = null;
    EtMoveAgent moveAgent;


    Transform lastEndTrriger = null;
    Transform lastStartTrriger = null;
    public EtAutoJumpAgent(Transform trans, EtMoveAgent moAt)
    {
        m_transfrom = trans;
        moveAgent = moAt;
    }
    public void OnColliderEnter(Collider other)
    {
        // A SkipTriggerScript on the collider takes priority; AutoJumpLinks are searched only when
        // it is absent.
        SkipTriggerScript componet = other.gameObject.GetComponent<SkipTriggerScript>();
        if (componet != null)
        {
            AutoJump1(componet);
        }
        else
        {
            AutoJumpLinks[] array = other.gameObject.GetComponentsInChildren<AutoJumpLinks>();
            if (array.Length != 0)
            {
                // With no chain running, the first link found starts one and its group's step
                // count restarts at 0; during a chain only a link of the same group is taken, and
                // any other is ignored.
                if (lastGroup == null)
                {
                    if (array[0].group != null)
                    {
                        array[0].group.jumpstep = 0;
                    }
                    AutoJump2(array[0]);
                }
                else
                {
                    AutoJumpLinks[] array2 = array;
                    for (int j = 0; j < array2.Length; j++)
                    {
                        AutoJumpLinks script = array2[j];
                        if (script.group == lastGroup)
                        {
                            AutoJump2(script);
                            return;
                        }
                    }
                }
            }
        }
    }
    private void AutoJump2(AutoJumpLinks script)
    {
        // Entering the start of the link just used, or the start of its reverse (the landing point
        // of the last jump), does nothing, so the transform does not bounce straight back.
        if (lastStartTrriger == script.start)
        {
            return;
        }
        if (lastEndTrriger == script.start && lastStartTrriger == script.end)
        {
            return;
        }

        if (script.group != null)
        {
            // jumpstep counts links taken in the current group; StopJump and ResetOld set it back
            // to 0.
            script.group.jumpstep++;
        }

        lastGroup = script.group;
        lastEndTrriger = script.end;
        lastStartTrriger = script.start;
        endPos = script.end.position;
        Vector3 startpos = script.start.position;
        // If the pending move target lies within 2 units of the take-off point, it is cleared to
        // Vector3.zero.
        if (Vector3.Distance(moveAgent.ctargetPos, startpos) < 2f)
        {
            moveAgent.ctargetPos = Vector3.zero;
        }
        m_isJumpping = true;
        moveAgent.LockMove = true;
        moveAgent.RotateFinish();
        moveAgent.MoveFinish(true);
        Vector3 forward = endPos;
        // The look target is kept at the transform's own height so LookAt turns it only around the
        // vertical axis.
        forward.y = m_transfrom.position.y;
        m_transfrom.LookAt(forward);
        // The jump event is raised only when a handler is assigned.
        if (LaunghJump2 != null)
            LaunghJump2.Invoke(script.configCode);
    }
    private void AutoJump1(SkipTriggerScript script)
    {
        if (lastStartTrriger == script.offLink.startTransform)
        {
            return;
        }
        // Reaching the start of the reverse link stores that link as the last one without jumping,
        // so a later contact with its start is caught by the first check.
        if (lastEndTrriger == script.offLink.startTransform && lastStartTrriger == script.offLink.endTransform)
        {
            lastEndTrriger = script.offLink.endTransform;
            lastStartTrriger = script.offLink.startTransform;
            return;
        }

        lastEndTrriger = script.offLink.endTransform;
        lastStartTrriger = script.offLink.startTransform;
        endPos = lastEndTrriger.position;
        Vector3 startpos = script.offLink.startTransform.position;
        if (Vector3.Distance(moveAgent.ctargetPos, startpos) < 2f)
        {
            moveAgent.ctargetPos = Vector3.zero;
        }
        StartJump(script.jumpIdForward, script.jumpIdBack);
    }

    private void StartJump(string jumpIdForward, string jumpIdBack)
    {
        string text = "";
        // Both directions are flattened to the ground plane before the angle test, so height
        // differences do not change the result.
        Vector3 a = endPos - m_transfrom.position;
        a.y = 0f;
        a.Normalize();
        Vector3 from = m_transfrom.forward;
        from.y = 0f;
        from.Normalize();
        int a_dir = 0;
        // Both branches pick the forward jump id; only the facing differs, with angles of 120
        // degrees or more turning away from the landing point.
        if (Vector3.Angle(a, from) < 120f)
        {
            text = jumpIdForward;
            a_dir = 1;
        }
        else
        {
            text = jumpIdForward;
            a_dir = 2;
        }
        m_isJumpping = true;
        moveAgent.LockMove = true;
        moveAgent.RotateFinish();
        moveAgent.MoveFinish(true);
        Vector3 forward = endPos;
        forward.y = m_transfrom.position.y;
        if (a_dir == 1)
        {
            m_transfrom.LookAt(forward);
        }
        else if (a_dir == 2)
        {
            // Looking at the landing point mirrored through the transform's position faces
            // directly away from it: at (0,0,0) with landing (3,0,4), the target is (-3,0,-4).
            m_transfrom.LookAt(2f * m_transfrom.position - forward);
        }
        if (LaunghJump != null)
            LaunghJump(text);
    }

    public void Update()
    {
        // Forgetting the triggers only while not jumping and more than 2 units from the last
        // landing lets the same link fire again once the transform has moved away.
        if (!m_isJumpping && lastEndTrriger != null && (Vector3.Distance(lastEndTrriger.position, m_transfrom.position) > 2f))
        {
            ResetOld();
        }
    }

    public void StopJump()
    {
        // Movement is unlocked only if a jump was in progress; the group chain ends either way.
        if (m_isJumpping && moveAgent != null)
        {
            moveAgent.LockMove = false;
        }
        m_isJumpping = false;
        if (lastGroup != null)
        {
            lastGroup.jumpstep = 0;
        }
        lastGroup = null;
    }
    public void ResetOld()
    {
        lastEndTrriger = null;
        lastStartTrriger = null;
        if (lastGroup != null)
        {
            lastGroup.jumpstep = 0;
        }
        lastGroup = null;
    }

    public void Reset()
    {
        ResetOld();
        // Reset also drops both jump handlers, so they must be assigned again before jumps are
        // reported.
        LaunghJump = null;
        LaunghJump2 = null;
    }

    public void Clean()
    {
        Reset();
        moveAgent = null;
    }
}
}
