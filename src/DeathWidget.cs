/*
 * Turns network notifications about deaths, shields, runes and server text into queued messages
 * and shows them one at a time as instantiated prefabs. Start registers the handlers on a Notifier
 * bound to the main loop, and each handler builds a MidMessageInfo and enqueues it. Update
 * dequeues the next item only while curShowing is null, which becomes true once the shown prefab
 * has destroyed itself, so messages never overlap. CreateMsgInfo routes pure text to a message tip
 * and kill events to one of three prefabs. serverKill remembers which robots already showed a
 * server kill and is cleared when fighting starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeathWidget : MonoBehaviour
{
    public GameObject death_robot;
    public GameObject death_normal;
    public GameObject death_first;
    public GameObject message_tip;
    private Queue<MidMessageInfo> m_msgSequence;
    private GameObject curShowing;

    private ClientDataManager m_dataMgr;
    private INotifier notifier;
    /// <summary>
    /// Indexed directly by the robot death ID, so IDs must stay below 20.
    /// </summary>
    private bool[] serverKill = new bool[20];

    private void Start()
    {
        notifier = new Notifier(ThreadPool.MainLoop);
        m_dataMgr = ClientDataManager.Instance;
        m_msgSequence = new Queue<MidMessageInfo>();
        notifier.AddEvent(ProtoDef.CurGameProgressAck, OnGameProgress);
        notifier.AddEvent(ProtoDef.RobotDeathNotify, OnRobotDeathNotify);
        notifier.AddEvent(ProtoDef.BaseDefenceNotify, OnBaseDefenceNotify);
        notifier.AddEvent(ProtoDef.RuneNotify, OnRuneNotify);
        notifier.AddEvent(ProtoDef.ShowMessage, OnShowMessage);
        ResetServerKill();
    }


    private void Update()
    {
        // A destroyed prefab compares equal to null through Unity's overloaded equality, so the
        // next message starts only after the current one has removed itself.
        if (curShowing == null && m_msgSequence.Count != 0)
        {
            CreateMsgInfo(m_msgSequence.Dequeue());
        }
    }

    private void OnDestroy()
    {
    }

    private void CreateMsgInfo(MidMessageInfo info)
    {
        // Pure text without the message-tip flag is dropped and nothing is shown.
        if (info.bPureText)
        {
            if (info.isMessageTip)
            {
                CreateMessageTip(info);
            }
        }
        else
        {
            // Killer ID 0 selects the single-robot prefab. The killer check comes before the
            // first-blood check, so a first-blood event with no killer still uses that prefab.
            if (info.robotid_killer == 0)
            {
                CreateWithNoKiller(info);
            }
            else if (info.isFirstBlood)
            {
                CreateWithFirstBlood(info);
            }
            else
            {
                CreateWithNormal(info);
            }
        }
    }

    private void CreateWithNormal(MidMessageInfo info)
    {
        curShowing = Instantiate(death_normal, transform, false);
        Death_Robots death = curShowing.GetComponent<Death_Robots>();
        death.Play(info);
    }

    private void CreateWithFirstBlood(MidMessageInfo info)
    {
        curShowing = Instantiate(death_first, transform, false);
        Death_Robots death = curShowing.GetComponent<Death_Robots>();
        // Death IDs 11 and above count as one side and lower IDs as the other, so the same death
        // gives the opposite text for team 1 and team 2. For any other team ID the prefab is
        // created but Play is not called.
        if (m_dataMgr.ClientTeamID == 1)
        {
            if (info.robotid_death >= 11)
            {
                death.Play(info, LanguageManager.GetString("我方获得第一滴血"));
            }
            else
            {
                death.Play(info, LanguageManager.GetString("敌方获得第一滴血"));
            }
        }
        if (m_dataMgr.ClientTeamID == 2)
        {
            if (info.robotid_death >= 11)
            {
                death.Play(info, LanguageManager.GetString("敌方获得第一滴血"));
            }
            else
            {
                death.Play(info, LanguageManager.GetString("我方获得第一滴血"));
            }
        }
    }

    private void CreateWithNoKiller(MidMessageInfo info)
    {
        if (info.isServerKill)
        {
            // A repeated server kill for the same robot is skipped until ResetServerKill runs.
            // curShowing then stays unset, so Update moves straight on to the next queued item.
            if(serverKill[info.robotid_death])
            {

            }
            else
            {
                serverKill[info.robotid_death] = true;
                curShowing = Instantiate(death_robot, transform, false);
                Death_Robot death = curShowing.GetComponent<Death_Robot>();
                death.Play(info);
            }
        }
        else
        {
            curShowing = Instantiate(death_robot, transform, false);
            Death_Robot death = curShowing.GetComponent<Death_Robot>();
            death.Play(info);
        }
    }

    private void CreateMessageTip(MidMessageInfo info)
    {
        curShowing = Instantiate(message_tip, transform, false);
        MessageTipInfo tipInfo = curShowing.GetComponent<MessageTipInfo>();
        tipInfo.SetMessage(info.message);
    }



    void OnRobotDeathNotify(RecvProtoEvent ev)
    {
        RobotDeathNotify nty = ev.proto as RobotDeathNotify;
        // Deaths of robot IDs 8 and 18 are discarded here and never queued.
        if ((nty.robotid_death == 8) || (nty.robotid_death== 18))
        {
            return;
        }
        MidMessageInfo info = new MidMessageInfo();
        info.robotid_death = nty.robotid_death;
        info.robotid_killer = nty.robotid_killer;
        info.isFirstBlood = nty.bFirstBlood;
        // deathReason 12 marks the death as a server kill, which CreateWithNoKiller shows at most
        // once per robot.
        if (nty.deathReason == 12)
        {
            info.isServerKill = true;
        }
        else
        {
            info.isServerKill = false;
        }

        m_msgSequence.Enqueue(info);

    }
    void OnBaseDefenceNotify(RecvProtoEvent ev)
    {
        BaseDefenceNotify nty = ev.proto as BaseDefenceNotify;
        string whos = string.Empty;
        // The side prefix depends on both baseid and the client's team. Baseid 8 reads as the own
        // side for team 1, and any other baseid reads as the own side for team 2.
        if (nty.baseid == 8)
        {
            if (m_dataMgr.ClientTeamID == 1)
            {
                whos = "我方";
            }
            else
            {
                whos = "敌方";
            }
        }
        else
        {
            if (m_dataMgr.ClientTeamID == 2)
            {
                whos = "我方";
            }
            else
            {
                whos = "敌方";
            }
        }
        string shieldText = "虚拟护盾";
        string broadstr = whos + shieldText + "解除";
        CreatPureMessage(LanguageManager.GetString(broadstr));
    }
    private void OnGameProgress(RecvProtoEvent ev)
    {
        // Entering the fighting status clears the server-kill record, so each robot can show one
        // again.
        if((ev.proto as CurrentProgress).curProgress == GameStatus.GAME_STATUS_FIGHTING)
        {
            ResetServerKill();
        }
    }

    private void ResetServerKill()
    {
        for (int  i = 0; i < serverKill.Length; i++)
        {
            serverKill[i] = false;
        }
    }

    void OnRuneNotify(RecvProtoEvent ev)
    {
        RuneNotify nty = ev.proto as RuneNotify;
        string whos = string.Empty;
        string message = string.Empty;
        // whos is set only for team 1 with rune 23 or team 2 with rune 22. In every other case the
        // message has no side prefix.
        if (m_dataMgr.ClientTeamID == 1 && nty.runeId == 23)
        {
            whos = "敌方";
        }
        if (m_dataMgr.ClientTeamID == 2 && nty.runeId == 22)
        {
            whos = "敌方";

        }

        // Only states 6 and 3 produce a message, and every other state is ignored.
        if (nty.state == 6)
        {
            message = whos + "激活小能量机关";
            CreatPureMessage(LanguageManager.GetString(message));
        }
        if (nty.state == 3)
        {
            message = whos + "激活大能量机关";
            CreatPureMessage(LanguageManager.GetString(message));
        }
    }

    void OnShowMessage(RecvProtoEvent ev)
    {
        ShowMessage nty = ev.proto as ShowMessage;
        string msg = System.Text.Encoding.UTF8.GetString(nty.msg);
        // The payload is decoded as UTF-8 and cut at the first NUL character, so padding after it
        // is dropped. Example: the bytes for "abc\0\0" become "abc".
        int breakIndex = msg.IndexOf("\0");
        if (breakIndex != -1)
        {
            msg = msg.Substring(0, breakIndex);
        }
        // Only type 1 messages are queued.
        if (nty.type == 1)
        {
            CreatPureMessage(msg);
        }        
    }

    void CreatPureMessage(string msg)
    {
        // Setting both flags routes the entry to CreateMessageTip when CreateMsgInfo handles it.
        MidMessageInfo info = new MidMessageInfo();
        info.bPureText = true;
        info.isMessageTip = true;
        msg = LanguageManager.GetString(msg);
        info.message = msg;
        info.isMessageTip = true;
        m_msgSequence.Enqueue(info);
    }
}
