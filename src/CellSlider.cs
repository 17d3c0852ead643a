/*
 * Shows a 0..1 progress value as a row of cell images, one per child, by making the first cells
 * opaque and the rest faint. Callers set Value, which is clamped to that range. Update moves the
 * displayed value toward it, jumping up at once but draining down at 1.6 per second, and repaints
 * the cells whenever it moves.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 单格进度条
/// </summary>
public class CellSlider : MonoBehaviour {

    //可改变进度的图片数组。填进度条的每一格
    //通过父物体的子节点列举出每一格的Image组件。填入此数组
    private Image[] imgList;

    //当前进度   以及当前播放进度   初始为0
    private float m_targetValue;
    private Color m_colorTrans = new Color(1, 1, 1, 0.1f);
    private Color m_colorNormal = new Color(1, 1, 1, 1);
    /// <summary>
    /// Starts full, so after Start sets the target to 0 the bar drains to empty over about 0.625
    /// seconds.
    /// </summary>
    private float m_value = 1;

    //设置目标进度
    public float Value
    {
        get
        {
            return m_targetValue;
        }
        set
        {
            m_targetValue = value;
            //限制最大值
            if (m_targetValue > 1)
            {
                m_targetValue = 1;
            }
            //限制最小值
            if (m_targetValue < 0)
            {
                m_targetValue = 0;
            }
        }
    }
   

    private void Start()
    {
        imgList = new Image[transform.childCount];
        int i = 0;
        foreach (Transform o in transform)
        {
            imgList[i++] = o.GetComponent<Image>();
        }
        for(int j=0;j< imgList.Length;j++)
        {
            imgList[j].color = m_colorNormal;
        }
        Value = 0;//初始进度为0
    }

    private void Update()
    {
        if (m_value < m_targetValue)//当前进度小于目标
        {
            m_value = m_targetValue;
            if (m_value> m_targetValue)//限制最大值
            {
                m_value = m_targetValue;
            }
            ShowSliderProgress();//刷新显示
        }
        else if (m_value > m_targetValue)//当前进度大于目标
        {
            //进度减少
            m_value -= 1.6f * Time.deltaTime;
            if (m_value < m_targetValue)//限制最小值
            {
                m_value = m_targetValue;
            }
            ShowSliderProgress();//刷新显示
        }
        else
        {
            //无需改变   
        }
    }
    //显示进度
    private void ShowSliderProgress()
    {
        //要显示的数量
        int shownCount = (int)(m_value * imgList.Length);
        //显示
        for (int i= 0; i < shownCount; i++)
        {
            // The cell count truncates: with 10 cells and a value of 0.57, cells 0 to 4 turn
            // opaque and cells 5 to 9 faint.
            imgList[i].color = m_colorNormal;
        }
        //关闭
        for (int i= shownCount; i < imgList.Length; i++)
        {
            imgList[i].color = m_colorTrans;
        }
    }
}
