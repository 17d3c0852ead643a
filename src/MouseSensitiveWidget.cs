/*
 * Copies the slider value into RobotInput.MouseSensitive, clamped below at 0.03, and shows it
 * scaled by 60 as a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseSensitiveWidget : MonoBehaviour
{
    public UISlider sensitiveSlider;
    public UILabel valueLabel;
    private RobotInput robotInput;


    // Use this for initialization
    void Start()
    {
        robotInput = RobotInput.Instance;

        sensitiveSlider.onChange.Add(new EventDelegate(OnSliderValueChange_Sensitive));

        int _defaultValue = 36;
        // 36 equals 0.6 × 60, RobotInput's initial MouseSensitive; the slider position itself is
        // not set here.
        valueLabel.text = _defaultValue.ToString();
    }

    void OnSliderValueChange_Sensitive()
    {
        robotInput.MouseSensitive = sensitiveSlider.value;

        if (robotInput.MouseSensitive <= 0.03f)
        {
            robotInput.MouseSensitive = 0.03f;
        }

        // For a slider at 0, the clamp gives 0.03, which truncates to 1; a slider at 1 reads 60.
        int _value = (int)(robotInput.MouseSensitive * 60);
         
        valueLabel.text = _value.ToString();

    }
}
