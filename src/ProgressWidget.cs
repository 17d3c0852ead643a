/*
 * Drives one HUD gauge for speed, heat or power, chosen by widgetType, from the shared client
 * data. Each frame it reads the current value for the active gun type. Only when that value
 * changed does it update the text to one decimal, the cell slider's fill and the text colour. The
 * gauge's full scale is 1.25 times the fixed limit, so reaching the limit fills it to 0.8.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;
using System.Runtime.CompilerServices;




public class ProgressWidget : MonoBehaviour
{
    public Text textValue;
    public Text textLabel;
    public Color colorWhite;
    public Color colorYellow;
    public Color colorRed;
    /// <summary>
    /// 1是速度,2是热量,3是功率
    /// </summary>
    public int widgetType;

    private float m_value;

    private float m_maxSpeed;
    private float m_maxHeat;
    private float m_maxPower;

    private ClientDataManager m_data;

    public CellSlider slider;

    void Start()
    {
        // -1 forces the first Update to refresh unless the data value is itself -1.
        m_value = -1;
        textValue.text = "-1";
        m_data = ClientDataManager.Instance;
    }
    void Update()
    {
        if (widgetType == 1)
        {
            UpdateSpeed();
        }
        else if (widgetType == 2)
        {
            UpdateHeat();
        }
        else if (widgetType == 3)
        {
            UpdatePower();
        }
    }

    void UpdateTextColor()
    {
        float value = slider.Value;
        Color color = Color.clear;
        // Uses the clamped target fill, not the animated one: with a limit of 240 and so a scale
        // of 300, a value of 192 gives 0.64 and turns yellow, and 240 gives 0.8 and turns red.
        if (value < 0.64f)
        {
            color = colorWhite;
        }
        else if (value < 0.8f)
        {
            color = colorYellow;
        }
        else
        {
            color = colorRed;
        }
        textValue.color = color;
        textLabel.color = color;
    }

    private void UpdateSpeed()
    {
        // gunType 0 reads the small-gun fields and anything else the big-gun fields; m_value is
        // shared between the two.
        if (m_data.gunType == 0)
        {
            if (m_value == m_data.rdata.smallSpeed)
            {
                return;
            }
            m_value = m_data.rdata.smallSpeed;
            m_maxSpeed = m_data.rdata.smallFixSpeed * 1.25f;
        }
        else
        {
            if (m_value == m_data.rdata.bigSpeed)
            {
                return;
            }
            m_value = m_data.rdata.bigSpeed;
            m_maxSpeed = m_data.rdata.bigFixSpeed * 1.25f;
        }
        textValue.text = m_value.ToString("F1");
        // A zero limit would divide by zero, so the fill drops to empty instead.
        if (m_maxSpeed != 0)
        {
            slider.Value = m_value / m_maxSpeed;
        }
        else
        {
            slider.Value = 0;
        }
        //更改字体颜色
        UpdateTextColor();
    }

    private void UpdateHeat()
    {
        if (m_data.gunType == 0)
        {
            if (m_value == m_data.rdata.smallCurHeat)
            {
                return;
            }
            m_value = m_data.rdata.smallCurHeat;
            m_maxHeat = m_data.rdata.smallFixHeat * 1.25f;
        }
        else
        {
            if (m_value == m_data.rdata.bigCurHeat)
            {
                return;
            }
            m_value = m_data.rdata.bigCurHeat;
            m_maxHeat = m_data.rdata.bigFixHeat * 1.25f;
        }
        textValue.text = m_value.ToString("F1");
        if (m_maxHeat != 0)
        {
            slider.Value = m_value / m_maxHeat;
        }
        else
        {
            slider.Value = 0;
        }

        //更改字体颜色
        UpdateTextColor();
    }

    private void UpdatePower()
    {
        // Power has no gun split, so this path ignores gunType.
        if (m_value == m_data.rdata.curPower)
        {
            return;
        }
        m_value = m_data.rdata.curPower;
        m_maxPower = m_data.rdata.fixPower * 1.25f;
        textValue.text = m_value.ToString("F1");
        if (m_maxPower != 0)
        {
            slider.Value = m_value / m_maxPower;
        }
        else
        {
            slider.Value = 0;
        }

        //更改字体颜色
        UpdateTextColor();
    }


}
