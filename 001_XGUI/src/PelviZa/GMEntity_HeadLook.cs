/*
 * Holds two features. Double-mount ties this entity's transform to a bone on another entity's
 * MOUNT part through slot 0 of a ParentConstraint. Head look sets up an XAvatarHeadLook component
 * on an avatar part that bends its neck-to-head chain toward the local entity. isUseHeadLook gates
 * HeadLook_InitController and turns any existing component on or off. HeadLook_Release turns the
 * flag off and then drops the component reference.
 */
using System;
using UnityEngine;
using UnityEngine.Animations;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        /// <summary>
        /// Returns false when the entity is missing, or when doubleMountBoneName is set but that
        /// bone is not found. With an empty name, bone stays null, so the constraint is switched
        /// off, the transform snaps to its parent's origin, and the result is true.
        /// </summary>
        public bool try_on_doubleMountEnter(int eid)
        {
            GMEntity entity = GMEntityManager.GetEntity(eid);
            if (entity == null)
            {
                return false;
            }
            XAvatarPart part = entity.mainAvatar.GetPart(XAvatarPartType.MOUNT);
            Transform bone = null;
            if (!string.IsNullOrEmpty(doubleMountBoneName))
            {
                Transform xavatarBone = part.GetBone(doubleMountBoneName);
                if (xavatarBone)
                {
                    bone = xavatarBone;
                }
                if (bone == null)
                {
                    return false;
                }
            }
            ParentConstraint component = transform.TryGetComponent<ParentConstraint>();
            component.constraintActive = bone != null;
            // Reuses source slot 0 when it exists, so repeated calls retarget one source instead
            // of stacking sources.
            if (component.sourceCount > 0)
            {
                ConstraintSource source = component.GetSource(0);
                source.sourceTransform = bone;
                component.SetSource(0, source);
            }
            else
            {
                ConstraintSource constraintSource = new ConstraintSource();
                constraintSource.sourceTransform = bone;
                constraintSource.weight = 1f;
                component.AddSource(constraintSource);
            }
            if (!bone)
            {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
            return true;
        }

        /// <summary>
        /// Switches the constraint off and removes slot 0. The transform stays wherever the
        /// constraint last placed it.
        /// </summary>
        public void set_doubleMountExit()
        {
            ParentConstraint component = transform.GetComponent<ParentConstraint>();
            if (component != null)
            {
                component.constraintActive = false;
                if (component.sourceCount > 0)
                {
                    component.RemoveSource(0);
                }
            }
        }

        public bool isUseHeadLook
        {
            get
            {
                return this.m_IsUseHeadLook;
            }
            // The setter also enables or disables an existing component right away. A later init
            // is still needed to create one.
            set
            {
                this.m_IsUseHeadLook = value;
                if (headLookCompelte)
                {
                    headLookCompelte.enabled = value;
                }
            }
        }

        public XAvatarHeadLook headLookCompelte { get; private set; }

        /// <summary>
        /// Does nothing when head look is off. A component already on the part is reused without
        /// being set up again and only gets a new target. A new one is added after
        /// DeoptimizeTransformHierarchy, which brings back the bone transforms an optimized
        /// hierarchy hides.
        /// </summary>
        private void HeadLook_InitController(XAvatarPart part)
        {
            if (!isUseHeadLook) return;
            this.headLookCompelte = part.transform.GetComponent<XAvatarHeadLook>();
            if (!headLookCompelte)
            {
                if ((bool)part.transform)
                {
                    UnityEngine.AnimatorUtility.DeoptimizeTransformHierarchy(part.transform.gameObject);
                }
                headLookCompelte = part.transform.AddComponent<XAvatarHeadLook>();
                headLookCompelte.angleRange = -40f;
                headLookCompelte.distanceRange = 10f;
                headLookCompelte.overrideAnimation = true;
                headLookCompelte.offset = new Vector3(0f, 2f, 0f);
                Transform bone = part.GetBone("Bip001 Neck");
                Transform bone2 = part.GetBone("Bip001 Head");
                Transform bone3 = part.GetBone("Bip001 L UpperArm");
                Transform bone4 = part.GetBone("Bip001 R UpperArm");
                if (bone && bone2)
                {
                    // The rest point is one unit in front of the part, in part-local space, with
                    // its height replaced by the head's height above the part's origin.
                    headLookCompelte.defaultPos = part.transform.InverseTransformPoint(part.transform.position + part.transform.forward * 1f);
                    headLookCompelte.defaultPos.y = bone2.position.y - part.transform.position.y;
                    // A single segment that bends from neck to head.
                    BendingSegment seg1 = new BendingSegment
                    {
                        firstTransform = bone,
                        lastTransform = bone2,
                        bendingMultiplier = 1f,
                        maxAngleDifference = 40f,
                        maxBendingAngle = 80f,
                        maxVerticalAngle = 10f,
                        responsiveness = 4f
                    };
                    headLookCompelte.segments = new BendingSegment[]
                    {
                        seg1
                    };
                    if (bone3 && bone4)
                    {
                        // Both upper arms are listed with effect 0.
                        headLookCompelte.nonAffectedJoints = new NonAffectedJoints[]
                        {
                            new NonAffectedJoints
                            {
                                joint = bone3,
                                effect = 0f
                            },
                            new NonAffectedJoints
                            {
                                joint = bone4,
                                effect = 0f
                            }
                        };
                    }
                }
                else
                {
                    // Without neck and head bones, the new component stays disabled and gets no
                    // target.
                    headLookCompelte.enabled = false;
                    return;
                }
            }
            headLookCompelte.enabled = true;
            // Looks at the local entity's talk_ui bone, or at its root transform when that bone is
            // missing.
            Transform mainPlayerHeadLook = GMEntityManager.localEntity.Utility_GetBoneByPart(0, "talk_ui", true);
            if(mainPlayerHeadLook == null)
            {
                mainPlayerHeadLook = GMEntityManager.localEntity.transform;
            }
            headLookCompelte.lookTarget = mainPlayerHeadLook;
        }

        private void HeadLook_UnInitController()
        {
            HeadLook_Clear();
        }

        /// <summary>
        /// Only the target and the reference are cleared. The component stays on the part,
        /// disabled, and the next init finds it again through GetComponent.
        /// </summary>
        private void HeadLook_Clear()
        {
            if (this.headLookCompelte)
            {
                this.headLookCompelte.lookTarget = null;
                this.headLookCompelte.enabled = false;
                this.headLookCompelte = null;
                this.headLookCompelte = null;
            }
        }

        private void HeadLook_Release()
        {
            // Turning the flag off first lets the setter disable the component before the
            // reference is dropped.
            isUseHeadLook = false;
            HeadLook_Clear();
        }
    }
}
