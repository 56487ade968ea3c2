/*
 * Serializable list of named entries, each pairing a Unity Object target with an XGUI.XImageNode;
 * name is set only through serialization.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class XImageGroupStructure {
    [SerializeField]
    private List<UnityObject> m_UnityObjects;
    public List<UnityObject> unityObjects { get { return m_UnityObjects; } }


    [System.Serializable]
    public class UnityObject {
        [SerializeField]
        private string m_Name;
        public string name { get { return m_Name; } }


        [SerializeField]
        private Object m_Target;
        public Object target {
            get { return m_Target;}
            set { m_Target = value;}
        }


        [SerializeField]
        private XGUI.XImageNode m_Node;
        public XGUI.XImageNode node {
            get { 
                // Resolves lazily: with no node cached and a target set, it reads the XImageNode
                // component through target as XGUI.XImage and keeps it for later calls.
                if(m_Node == null && target != null) {
                    m_Node = (target as XGUI.XImage).GetComponent<XGUI.XImageNode>();
                }
                return m_Node; 
            }
            set { m_Node = value; }
        }
    }
}
