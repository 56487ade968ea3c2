/*
 * Switches a tree node between a parent-node look and a child-node look. This changes which images
 * are visible, which image the XButton uses as its selected graphic, and which label it drives. In
 * edit mode Awake only fetches the XButton; in play mode the node starts in the child look.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace XGUI
{
    [ExecuteInEditMode]
    public class XTreeNode : MonoBehaviour {
        /// <summary>
        /// Filled by GetComponent only in edit mode; at runtime the serialized value is used, and
        /// while it is null ChangeState does nothing.
        /// </summary>
        [SerializeField]
        private XButton m_XButton;
        /// <summary>
        /// 节点按钮
        /// </summary>
        [SerializeField]
        private XImage m_Normal;
        [SerializeField]
        private XImage m_NormalSelect;
        [SerializeField]
        private XTextMeshProUGUI m_NormalLabel;

        /// <summary>
        /// 子节点按钮
        /// </summary>
        [SerializeField]
        private XImage m_ChildNormal;
        [SerializeField]
        private XImage m_ChildNormalSelect;
        [SerializeField]
        private XTextMeshProUGUI m_ChildLabel;

        // Use this for initialization
        void Awake()
        {
            if (!Application.isPlaying)
            {
                m_XButton = GetComponent<XButton>();
                return;
            }
            // 正常打开只显示子菜单节点
            ChangeState(false);
        }
        /// <summary>
        /// 切换状态
        /// </summary>
        public void ChangeState(bool hasChild)
        {
            if (m_XButton == null) return;
            // The false branch shows the child images, clears the parent label and points the
            // button at the child label; the true branch does the reverse.
            if (!hasChild)
            {
                // 仅显示子节点按钮
                m_Normal.visible = false;
                m_ChildNormal.visible = true;
                // 父节点按钮选中状态
                m_NormalSelect.visible = false;
                // When present, the child selected image becomes the button's selected graphic.
                if (m_ChildNormalSelect != null)
                {
                    m_ChildNormalSelect.visible = true;
                    m_XButton.selectedGraphic = m_ChildNormalSelect;
                }
                //  显示父节点文字
                m_NormalLabel.text = "";
                if (m_ChildLabel != null)
                {
                    m_XButton.labelText = m_ChildLabel;
                }
            }
            else
            {
                // 仅显示节点按钮
                m_Normal.visible = true;
                m_ChildNormal.visible = false;
                // 仅显示子节点按钮选中状态
                m_ChildNormalSelect.visible = false;
                if (m_NormalSelect != null)
                {
                    m_NormalSelect.visible = true;
                    m_XButton.selectedGraphic = m_NormalSelect;
                }
                //  显示子节点文字
                m_ChildLabel.text = "";
                if (m_ChildLabel != null)
                {
                    m_XButton.labelText = m_NormalLabel;
                }
            }
        }
    }
}
