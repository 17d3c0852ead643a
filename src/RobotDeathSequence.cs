/*
 * Plays a robot's death on screen with a DOTween sequence. If the level-3 warning flag is set, the
 * warning panel appears first, followed after 2.5 seconds by the destroyed panel; otherwise the
 * destroyed panel appears at once. Release kills the sequence and destroys any panels it has
 * already created.
 */
using UnityEngine;
using DG.Tweening;

public class RobotDeathSequence
{
    private Transform m_parent;
    private ClientDataManager m_data;

    private const string prefabWarningPath = "Prefabs/WarningPanel/WarningPanel_Level3";
    private const string prefabDeathPath = "Prefabs/DestroyedPanel/DestroyedPanel";

    private GameObject prefabWarningLevel3;
    private GameObject prefabDestroyPanel;

    private GameObject warningLevel3;
    private GameObject destroyPanel;
    private Sequence seq;

    public RobotDeathSequence(Transform parent)
    {
        m_parent = parent;
        m_data = ClientDataManager.Instance;

        // Both prefabs are loaded from Resources when the sequence is made, before either panel is
        // shown.
        prefabWarningLevel3 = Resources.Load(prefabWarningPath) as GameObject;
        prefabDestroyPanel = Resources.Load(prefabDeathPath) as GameObject;

        seq = DOTween.Sequence();

        // The flag is cleared once queued, so one warning signal yields one warning panel.
        if (m_data.rdata.sigWarningLevel3)
        {
            seq.AppendCallback(OnWarningLevel3);
            seq.AppendInterval(2.5f);
            m_data.rdata.sigWarningLevel3 = false;
        }

        seq.AppendCallback(OnShowDeathPanel);
    }

    /// <summary>
    /// The sequence is killed too, so a pending death panel no longer appears.
    /// </summary>
    public void Release()
    {
        seq.Kill();
        // Either panel may not exist yet if the sequence had not reached its callback.
        if (warningLevel3 != null)
        {
            GameObject.Destroy(warningLevel3);
        }
        if (destroyPanel != null)
        {
            GameObject.Destroy(destroyPanel);
        }
    }

    private void OnWarningLevel3()
    {
        warningLevel3 = GameObject.Instantiate(prefabWarningLevel3, m_parent, false);
    }

    private void OnShowDeathPanel()
    {
        destroyPanel = GameObject.Instantiate(prefabDestroyPanel, m_parent, false);
    }
}
