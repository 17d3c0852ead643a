/*
 * Fills a slider from empty to full over 5 seconds of wall-clock time from Start, then keeps it
 * full.
 */
using UnityEngine;

public class RobotRelivingWidget : MonoBehaviour {
    public UnityEngine.UI.Image Slider;

    System.DateTime m_time;

    const float m_fixTime = 5 * 1000;

	// Use this for initialization
	void Start ()
    {
        m_time = System.DateTime.Now;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // DateTime.Now is used instead of Time, so the fill ignores time scale; 2500 ms gives a
        // fill of 0.5.
        float timeDelta = (float)(System.DateTime.Now - m_time).TotalMilliseconds;
        float ratio = timeDelta / m_fixTime;

        if (ratio >= 1.0f)
        {
            ratio = 1.0f;
        }
        Slider.fillAmount = Mathf.Lerp(0, 1f, ratio);
	}
}
