/*
 * Links the entity to an XCullingGroup. The group's callbacks copy visibility and distance band
 * into cullingVisible and cullingLod, and visibility is passed on to SetVisible under the Culling
 * tag. CullGroup_Update sends the entity's position and cullingRadius as its bounding sphere each
 * frame. While cullingGroupEnabled is false, callbacks and updates are ignored.
 */
using System;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        public bool cullingGroupEnabled { get; set; }

        public XCullingGroup cullingGroup { get; set; }

        public float cullingRadius { get; set; }

        public bool cullingVisible { get; private set; }

        public int cullingLod { get; private set; }

        /// <summary>
        /// Reads the current band and visibility straight away, so the state is correct before the
        /// group's first callback.
        /// </summary>
        private void CullGroup_Init()
        {
            cullingGroupEnabled = true;
            if (cullingGroup != null)
            {
                cullingLod = cullingGroup.GetDistance(this);
                OnXCullingVisible(cullingGroup.IsVisible(this));
            }
        }

        public void OnXCullingVisible(bool visible)
        {
            if (!cullingGroupEnabled)
            {
                return;
            }
            cullingVisible = visible;
            SetVisible(EntityVisibleTag.Culling, visible);
        }

        public void OnXCullingDistance(int lod, int lodMax)
        {
            if (!cullingGroupEnabled)
            {
                return;
            }
            // The skin handler gets the old band, the new band and the maximum band, so it can
            // react to the change rather than to the value alone.
            int lastLod = cullingLod;
            cullingLod = lod;
            Skin_OnXCullingDistance(lastLod, lod, lodMax);
        }

        public void CullGroup_Update(float deltaTime)
        {
            if (!cullingGroupEnabled)
            {
                return;
            }
            if (cullingGroup)
            {
                cullingGroup.UpdateBoundingSphere(this, transform.position, cullingRadius);
            }
        }

        private void CullGroup_OnDrawGizmos()
        {
        }

        private void CullGroup_Release()
        {
            cullingRadius = 0f;
            cullingVisible = false;
            // -1 marks that no distance band has been assigned yet. Enabled is set back to true,
            // so a reused entity starts out taking callbacks.
            cullingLod = -1;
            cullingGroupEnabled = true;
        }

        private void CullGroup_Dispose()
        {
        }
    }
}
