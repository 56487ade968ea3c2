/*
 * Mirrors the Slider into two optional labels, targetText showing the current value and
 * targetText2 the maximum, each with two decimals (0.5 becomes "0.50"), refreshed at Start and on
 * every value change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderHelper : MonoBehaviour {
    private Slider m_Slider;
    public Text targetText;
    public Text targetText2;

    private void Start() {
        m_Slider = this.GetComponent<Slider>();
        m_Slider.onValueChanged.AddListener(OnSliderChange);
        this.RefreshText();
    }

    private void OnSliderChange(float value) {
        this.RefreshText();
    }

    private void RefreshText() {
        if(targetText) targetText.text = m_Slider.value.ToString("0.00");
        if (targetText2) targetText2.text = m_Slider.maxValue.ToString("0.00");
    }
}
