/*
 * Play spawns a fresh hint from the prefab under this object, sets its text, and fades its image
 * and text to transparent over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OverLimitHint : MonoBehaviour {
    //-- comment: 编辑器的属性
    public GameObject overLimitHint;

    
    //--comment: 脚本入口函数s
    void Start() {

    }

    void Update() {

    }

    public void Play(string text)
    {
        GameObject hintObj = Instantiate(overLimitHint, transform);

        hintObj.GetComponent<Image>().DOFade(0, 1);

		hintObj.GetComponentInChildren<Text>().text = text;

        hintObj.GetComponentInChildren<Text>().DOFade(0, 1);

    }
}
