/*
 * Holds a serialized list of named entries, each pairing a target Object with a component Object;
 * Unity fills the private fields through serialization, and read-only properties expose them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnityObjectStructure
{
    [System.Serializable]
    public class UnityObject
    {
        [SerializeField]
        private string m_Name;

        [SerializeField]
        private Object m_Target;

        [SerializeField]
        private Object m_Component;

        public string name { get { return m_Name; } }
        public Object target { get { return m_Target; } }
        public Object component { get { return m_Component; } }
    }

    [SerializeField]
    private List<UnityObject> m_UnityObjects;
    public List<UnityObject> unityObjects { get { return m_UnityObjects; } }
}
