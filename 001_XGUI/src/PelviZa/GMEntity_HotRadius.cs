/*
 * Keeps up to hotRadiusMaxCount radius values per entity, in an array created on the first
 * HotRadius_SetRadius. Each update, an entity that is not the local player and has any positive
 * radius among the first three slots is handed to entityHotRadiusComponet. Release sends one last
 * update and then zeroes the radii; Dispose drops the array.
 */
using System;
using UnityEngine;

namespace PelviZa
{
    public partial class GMEntity : IDisposable, XCullingGroup.ICulling
    {
        public float[] hotRadius { get; private set; }

        public bool autoSyncBodyHotRadius { get; set; }

        private void HotRadius_Update(float deltaTime)
        {
            // Reads slots 0 to 2, so the array needs at least three slots. An entity whose three
            // radii are all zero or less is skipped.
            if (this.hotRadius == null || (this.hotRadius[0] <= 0f && this.hotRadius[1] <= 0f && this.hotRadius[2] <= 0f))
            {
                return;
            }
            if (!this.IsLocalPlayer())
            {
                GMEntityManager.entityHotRadiusComponet.UpdateEntity(this);
            }
        }

        public void HotRadius_SetRadius(int idx, float radius)
        {
            // Out-of-range indexes are logged and ignored, and they do not create the array.
            if (idx < 0 || idx >= hotRadiusMaxCount)
            {
                XLogger.ERROR_Format("GMEntity_HotRadius.HotRadius_SetRadius idx: {0}  hotRadiusMaxCount: {1} ", idx, hotRadiusMaxCount);
                return;
            }
            if (this.hotRadius == null)
            {
                this.hotRadius = new float[hotRadiusMaxCount];
            }
            this.hotRadius[idx] = radius;
        }

        private void HotRadius_InitBodyRadius()
        {
            if (autoSyncBodyHotRadius)
            {
                Utility_SyncHotRadiusByPart(XAvatar.bodyType, 0, true);
            }
        }

        private void HotRadius_Release()
        {
            this.autoSyncBodyHotRadius = false;
            // The entity is moved to the origin and reported once with its old radii before they
            // are zeroed. After that, the update above skips it.
            this.SetPosition(0.0f, 0.0f, 0.0f);
            this.HotRadius_Update(0.0f);
            if (this.hotRadius != null)
            {
                for (int i = 0; i < this.hotRadius.Length; i++)
                {
                    this.hotRadius[i] = 0f;
                }
            }
        }

        private void HotRadius_Dispose()
        {
            this.hotRadius = null;
        }
    }
}
