/*
 * Shows the combined count of both projectile types fired, and rewrites the label only when the
 * sum changes from the cached total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShootNum : MonoBehaviour
{
    public Text shootNumLabel;
    int shoot_num_count;
    private ClientDataManager m_data;

    void Start()
    {
        m_data = ClientDataManager.Instance;

        shoot_num_count = 0;
    }

    void Update()
    {
        int shoot_num = m_data.rdata.bulletSum + m_data.rdata.golfSum;
        if (shoot_num_count != shoot_num)
        {
            shoot_num_count = shoot_num;
            shootNumLabel.text = "" + shoot_num_count;
        }
    }
}
