/*
 * NGUI version of the rotating buff icon, with no countdown. It pops in from 0.4 to full scale
 * over 0.5 s, then spins its border at 60 degrees per second and counts ExistTime. BuffID is only
 * stored.
 */
using UnityEngine;
using DG.Tweening;

public class BuffShowWithSpine : MonoBehaviour {

    public UISprite BorderImage;
    public UISprite InnerImage;

    public float ExistTime = 0.0f;//存在时间

    private int m_buffID;
    int speedAngle;

    public int BuffID { get { return m_buffID; } set { m_buffID = value;} }

    void Awake()
    {
        speedAngle = 60;
    }

    private void Start()
    {
        transform.localScale = Vector3.one * 0.4f;
        transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutExpo);
    }

    void Update()
    {
        BorderImage.transform.Rotate(Vector3.back * speedAngle * Time.deltaTime);
        ExistTime += Time.deltaTime;
    }
}
