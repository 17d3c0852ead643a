/*
 * Mirrors three float values and a bit mask from the shared ClientDataManager onto UI. Start
 * zeroes the cached copies and their labels and spawns six indicators from redPre under
 * customDataGrid. Update compares each cached value with the manager's current one every frame and
 * rewrites a label or recolors the indicators only when something changed. The mask's low six bits
 * choose the green or red sprite name for the six indicators in order.
 */
using UnityEngine;

public class CustomWidget : MonoBehaviour
{
    public UILabel textCustomData1;
    private float m_customData1;
    public UILabel textCustomData2;
    private float m_customData2;
    public UILabel textCustomData3;
    private float m_customData3;
    private byte m_customData4;
    public GameObject greenPre;
    public GameObject redPre;
    private UISprite greenSprite;
    private UISprite redSprite;
    private GameObject[] customData4ImageArr;
    public Transform customDataGrid;
    private ClientDataManager m_data;

    // Use this for initialization
    void Start()
    {
        m_customData1 = 0;
        textCustomData1.text = "0";
        m_customData2 = 0;
        textCustomData2.text = "0";
        m_customData3 = 0;
        textCustomData3.text = "0";
        m_customData4 = 0;
        greenSprite = greenPre.GetComponent<UISprite>();
        redSprite = redPre.GetComponent<UISprite>();
        // Update's mask loop indexes slots 0 to 5, so all six indicators must exist before the
        // first Update.
        customData4ImageArr = new GameObject[6];
        for(int i= 0; i < 6; i++)
        {
            customData4ImageArr[i] = Object.Instantiate(redPre, customDataGrid);
        }
        m_data = ClientDataManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Cached values start at zero to match the "0" labels, so a manager value of zero causes
        // no rewrite.
        if (m_customData1 != m_data.data1) {
            m_customData1 = m_data.data1;
            textCustomData1.text = string.Empty+ m_customData1;
        }

        if (m_customData2 != m_data.data2) {
            m_customData2 = m_data.data2;
            textCustomData2.text = string.Empty + m_customData2;
        }

        if (m_customData3 != m_data.data3) {
            m_customData3 = m_data.data3;
            textCustomData3.text = string.Empty+ m_customData3;
        }

        if (m_customData4 != m_data.mask) {
            m_customData4 = m_data.mask;
            // GetBitValues returns eight entries, least significant bit first, but only the first
            // six are read, so bits 6 and 7 have no indicator. Example: mask 5 (binary 101) turns
            // indicators 0 and 2 green and the other four red.
            byte[] customArr=GetBitValues(m_customData4);
            for (int i = 0; i < 6; i++)
            {
                if (customArr[i] == 1)
                {
                    customData4ImageArr[i].GetComponent<UISprite>().spriteName = greenSprite.spriteName;
                }
                else
                {
                    customData4ImageArr[i].GetComponent<UISprite>().spriteName = redSprite.spriteName;
                }
            }
        }
        
    }

    //获取一个byte的8个bit位的值
    private byte[] GetBitValues(byte srcValue)
    {
        byte[] bitValues = new byte[8];
        // Each pass copies the lowest bit and then shifts right, so bitValues[i] ends up holding
        // bit i of the source byte.
        for (byte i = 0; i <= 7; i++)
        {
            if (i == 255)
            {
                break;
            }

            bitValues[i] = (byte)(srcValue & 1);
            srcValue >>= 1;
        }
        return bitValues;
    }
}
