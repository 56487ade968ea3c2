/*
 * Keeps only the activeObjects entry whose index equals the Dropdown's selected value active and
 * deactivates the rest, applying this at Start and again on each selection change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class DropDownHelper : MonoBehaviour {
    public GameObject[] activeObjects;

    private Dropdown m_Dropdown;
    private void Start() {
        m_Dropdown = GetComponent<Dropdown>();
        m_Dropdown.onValueChanged.AddListener(OnDropSelecteChange);
        RefreshView(m_Dropdown.value);
    }

    private void OnDropSelecteChange(int idx) {
        RefreshView(m_Dropdown.value);
    }

    private void RefreshView(int idx) {
        if (activeObjects == null) return;
        // An out-of-range value, such as 3 with three entries, returns early and leaves every
        // object unchanged.
        if (idx < 0 || idx >= activeObjects.Length) return;

        for (int i = 0; i < activeObjects.Length; ++i) {
            if(activeObjects[i]) activeObjects[i].SetActive(i == idx);
        }
    }
}
