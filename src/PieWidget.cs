/*
 * Draws a pie chart from a list of fractions. Callers add values with AddData; Start then creates
 * one rotated, colored image per non-zero value, and Update grows each image's fill toward its
 * fraction.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PieWidget : MonoBehaviour {
    public Color[] colors;
    public GameObject prefabImgPie;
    public GameObject piesView;
    private bool m_generate;
    private GameObject[] piesObj;
    /// <summary>
    /// Fractions in the order added; index i also picks colors[i] and piesObj[i].
    /// </summary>
    List<float> m_list = new List<float>();
	// Use this for initialization
	void Start ()
    {
        m_generate = false;
        GeneratePie();
	}
	
	// Update is called once per frame
	void Update () {
        // Fill grows by 0.4 times the target per second, so each slice reaches its value in about
        // 2.5 seconds and they all finish together.
        if (m_generate && (piesObj != null) && (m_list != null))
        {
            for (int i = 0; i< m_list.Count ; ++i)
            {
                if (piesObj[i] == null)
                {
                    continue;
                }
                var img = piesObj[i].GetComponent<UnityEngine.UI.Image>();
                if (img.fillAmount < m_list[i])
                {
                    // The step is clamped so the fill lands on the target and does not pass it.
                    if (img.fillAmount + 0.4f*m_list[i]*Time.deltaTime > m_list[i])
                    {
                        img.fillAmount = m_list[i];
                    }
                    else
                    {
                        img.fillAmount = img.fillAmount + 0.4f * m_list[i] * Time.deltaTime;
                    }
                }
            }
        }
	}

    public void AddData(float percent)
    {
        m_list.Add(percent);
    }

    /// <summary>
    /// Each slice starts where the previous ones end: for 0.5 and 0.3, the first is rotated 360
    /// degrees and the second 180. Values within 1e-5 of zero get no image and leave a null entry,
    /// which Update skips; they also add nothing to the running sum.
    /// </summary>
    public void GeneratePie()
    {
        piesObj = new GameObject[m_list.Count];
        float sum = 0;
        for (int i = 0; i < m_list.Count; ++i)
        {
            if ((m_list[i] > -1e-5) && (m_list[i] < 1e-5))
                continue;
            
            piesObj[i] = UnityEngine.Object.Instantiate(prefabImgPie, piesView.transform, false);

            var img = piesObj[i].GetComponent<UnityEngine.UI.Image>();
            img.color = colors[i];
            piesObj[i].transform.eulerAngles = new Vector3(0, 0, 360 * (1 - sum));
            sum = sum + m_list[i];
        }
        m_generate = true;
    }
}
