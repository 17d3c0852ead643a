/*
 * Colors a robot by team: Start asks UserIDConvertor whether the network user id belongs to the
 * red team and applies the red material, and otherwise the blue one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotColorController : MonoBehaviour {

    [SerializeField]
    private NetworkIdentity networkID;
   
    [SerializeField]
    private Material tankRed;

    [SerializeField]
    private Material tankBlue;

    public List<MeshRenderer> renderList = new List<MeshRenderer>();
    

	// Use this for initialization
	void Start () {
        if (UserIDConvertor.BelongToSimulatorTeamRed(networkID.userid))
        {
            bRed = true;
        }
        else 
        {
            bRed = false; 
        }
        SetColor(bRed);

    }

    private bool bFirstUpdate;

    private bool bRed;
    public void SetColor(bool bRed)
    {
        // Null entries in renderList are skipped rather than raising an error.
        for (int i = 0; i < renderList.Count; i++)
        {
            if(renderList[i] != null)
            {
                if (bRed)
                {
                    renderList[i].material = tankRed;
                }
                else
                {
                    renderList[i].material = tankBlue;
                }
            }
        }
    }
}
