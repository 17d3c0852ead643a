/*
 * Holds scene references to the main canvas and battle panel and exposes the most recently
 * constructed instance through a static Instance property.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class UIManager : MonoBehaviour{
    private static UIManager m_instance;
    //画布
    public GameObject mainCanvas;
    public GameObject battlePanel;

    public UIManager(){
        m_instance = this;
    }

    private void Awake()
    {
    }
    // Use this for initialization
    public void Start()
    {

    }


    public static UIManager Instance
    {
        get
        {
            return m_instance;
        }
    }
}
