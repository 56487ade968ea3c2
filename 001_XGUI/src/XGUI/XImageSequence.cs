using System.Collections.Generic;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// An XImage whose sprite is a sheet of frames played by the sequence shader. Images of the same
    /// groupName share one material, so they stay in one batch and play in step.
    /// </summary>
    public class XImageSequence : XImage
    {
        private static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();

        [SerializeField]
        private string m_GroupName;

        public string groupName
        {
            get { return m_GroupName; }
            set
            {
                if (m_GroupName == value)
                {
                    return;
                }
                m_GroupName = value;
                material = GetGroupMaterial(value);
            }
        }

        protected override void Start()
        {
            base.Start();
            if (!string.IsNullOrEmpty(m_GroupName))
            {
                material = GetGroupMaterial(m_GroupName);
            }
        }

        // The shared material of the group; null (the default material) when the name is empty or the shader is missing.
        private static Material GetGroupMaterial(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return null;
            }
            Material shared;
            if (s_Materials.TryGetValue(group, out shared) && shared != null)
            {
                return shared;
            }
            Shader shader = XShader.GetShader("X_Shader/G_GUI/ImageSequence");
            if (shader == null)
            {
                return null;
            }
            shared = new Material(shader);
            shared.name = group;
            s_Materials[group] = shared;
            return shared;
        }
    }
}
