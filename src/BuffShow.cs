/*
 * Animates a uGUI buff icon. Start pops it in with DOTween from 0.4 to full scale over 0.5 s. Each
 * frame, Update spins the background around the negative z axis at speedAngle degrees per second
 * (60, set in Awake) and adds the frame time to ExistTime.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuffShow : MonoBehaviour {

    //buff标志
    [HideInInspector]public int buffID;
    //背景旋转速度
    [HideInInspector]public int speedAngle;

    public Image imgBack;
    public Image imgBuff;
    public Text buffText;
    //buff存在时间
    public float ExistTime = 0.0f;
    //buff剩余时间
    public float LeftTime = 0.0f;

    void Awake () {
        speedAngle = 60;
    }

    private void Start()
    {
        transform.localScale = Vector3.one * 0.4f;
        transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutExpo);
    }

    void Update() {
        imgBack.transform.Rotate(Vector3.back * speedAngle * Time.deltaTime);
        ExistTime += Time.deltaTime;
    }
}
