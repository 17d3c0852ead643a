/*
 * One reusable warning banner, hidden at start. Each PlayEffectOnce call sets both texts, snaps
 * them and the frame to opaque white, and fades them out over 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class MiddlePopupWarning : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {
        this.SetAlpha(0);
    }

    //--comment：外部调用显示的方法
    public void PlayEffectOnce(string strMain, string strSub) 
    {
        this.textMaintex.text = strMain;
        this.textSub.text = strSub;

        this.SetAlpha(1);

        // Stops a fade still running from an earlier call, so a new warning restarts the full
        // 2-second fade.
        imgFrame.DOKill(false);
        textSub.DOKill(false);
        textMaintex.DOKill(false);

        imgFrame.DOFade(0, 2);
        textSub.DOFade(0, 2);
        textMaintex.DOFade(0, 2);
    }

    //--comment: 设置透明度
    private void SetAlpha(float alpha) 
    {
        Color colorTemp = new Color(1, 1, 1, alpha);
        imgFrame.color = colorTemp;
        this.textMaintex.color = colorTemp;
        this.textSub.color = colorTemp;
    }

    //--comment: 属性显示在编辑器上
    public Image imgFrame;
    public Text textMaintex;
    public Text textSub;
}
