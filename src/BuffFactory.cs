/*
 * Builds buff icon objects for the buff bar from prefabs under Resources. CreateBuff looks up the
 * config row and instantiates either the countdown prefab or the rotating prefab, depending on
 * bhastime. It tags the icon with the buff id, then sets the icon sprite, inner frame and border
 * frame. For countdown icons it also tints the CD text with the configured color. Frame sprites
 * are picked by the row's buffKey through two static tables, and a key missing from a table leaves
 * that frame disabled. CreateBulletBuff builds a fixed bullet icon on the rotating prefab without
 * a config row.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BuffFactory
{
    /// <summary>
    /// Paths are relative to a Resources folder and carry no file extension, as Resources.Load
    /// requires.
    /// </summary>
    public static string prefab_buff_hastime_path = "Prefabs/UI/Buff/BuffWithCD";
    public static string prefab_buff_spine_path = "Prefabs/UI/Buff/BuffWithSpine";

    /// <summary>
    /// Keyed by the CSV buffKey. Every listed key gets the same gray inner frame, and an unlisted
    /// key gets none.
    /// </summary>
    public static Dictionary<string, string> m_innerSpriteDic = new Dictionary<string, string>
    {
        {"补血点回血符", "buff_frame_gray"},
        {"工程车自身回血符", "buff_frame_gray"},
        {"工程车提供回血符", "buff_frame_gray"},
        {"资源岛防御符", "buff_frame_gray"},
        {"持续无敌符", "buff_frame_gray"},
        {"小能量正符", "buff_frame_gray"},
        {"大能量正符", "buff_frame_gray"},
        {"加速冷却符", "buff_frame_gray"},
        {"无敌符", "buff_frame_gray"},
        {"碉堡防御符", "buff_frame_gray"},
        {"ICRA小能量正符", "buff_frame_gray"},

        {"基地永久无敌符","buff_frame_gray"},
        {"基地永久防御符","buff_frame_gray"},
        {"基地临时无敌符","buff_frame_gray"},
        {"基地临时防御符","buff_frame_gray"},
        {"飞坡倒计时符","buff_frame_gray"},
    };

    /// <summary>
    /// Border colors by category: pink for healing keys, green for energy keys, blue for the rest.
    /// </summary>
    public static Dictionary<string, string> m_borderSpriteDic = new Dictionary<string, string>
    {
        {"补血点回血符","buff_frame_pink" },
        {"工程车自身回血符","buff_frame_pink" },
        {"工程车提供回血符","buff_frame_pink" },
        {"资源岛防御符","buff_frame_blue" },
        {"持续无敌符","buff_frame_blue" },
        {"小能量正符","buff_frame_green" },
        {"大能量正符","buff_frame_green" },
        {"加速冷却符","buff_frame_blue" },
        {"无敌符","buff_frame_blue" },
        {"碉堡防御符","buff_frame_blue" },
        {"ICRA小能量正符","buff_frame_green" },

        {"基地永久无敌符","buff_frame_blue"},
        {"基地永久防御符","buff_frame_blue"},
        {"基地临时无敌符","buff_frame_blue"},
        {"基地临时防御符","buff_frame_blue"},
        {"飞坡倒计时符","buff_frame_blue"},
    };

    /// <summary>
    /// buffId must be in the loaded BuffConfig table, because every step below reads the row. The
    /// object has to be built first, since the later steps look up its children "BuffImg",
    /// "InnerImg", "BorderImg" and "CDText".
    /// </summary>
    public static GameObject CreateBuff(int buffId, Transform parent, bool bhastime)
    {
        BuffConfigItem configItem = BuffConfig.GetBuffItem(buffId);
        GameObject buffobj = BuildBuffObj(configItem, parent, bhastime);

        FitBuffImage(configItem, buffobj);
        FitBuffInnerFrame(configItem, buffobj);
        FitBuffBorderFrame(configItem, buffobj);
        FitBuffTextColor(configItem, buffobj, bhastime);
        return buffobj;
    }

    public static GameObject CreateBulletBuff(Transform parent)
    {
        GameObject buffobj = null;

        GameObject prefab = Resources.Load(prefab_buff_spine_path) as GameObject;
        buffobj = GameObject.Instantiate(prefab, parent);
        var buffimg = buffobj.transform.Find("BuffImg").GetComponent<UISprite>();
        buffimg.spriteName = "buff_bullet";
        buffimg = buffobj.transform.Find("InnerImg").GetComponent<UISprite>();
        // The bullet icon has no inner frame, so that sprite is cleared and hidden; its border is
        // always blue.
        buffimg.spriteName = null;
        buffimg.enabled = false;
        buffimg = buffobj.transform.Find("BorderImg").GetComponent<UISprite>();
        buffimg.spriteName = "buff_frame_blue";
        return buffobj;
    }

    static GameObject BuildBuffObj(BuffConfigItem configItem, Transform parent, bool bhastime)
    {
        GameObject buffobj = null;
        if (bhastime)
        {
            GameObject prefab = Resources.Load(prefab_buff_hastime_path) as GameObject;
            buffobj = GameObject.Instantiate(prefab, parent);
            // Setting BuffID on the countdown component also reads the row's remainTime as its
            // countdown total.
            buffobj.GetComponent<BuffShowWithCD>().BuffID = configItem.buffId;
        }
        else
        {
            GameObject prefab = Resources.Load(prefab_buff_spine_path) as GameObject;
            buffobj = GameObject.Instantiate(prefab, parent);
            buffobj.GetComponent<BuffShowWithSpine>().BuffID = configItem.buffId;
        }
        Resources.UnloadUnusedAssets();

        
        return buffobj;
    }

    static void FitBuffImage(BuffConfigItem configItem, GameObject buffobj)
    {
        var buffimg = buffobj.transform.Find("BuffImg").GetComponent<UISprite>();
        buffimg.spriteName = configItem.imgSource;
    }

    static void FitBuffInnerFrame(BuffConfigItem configItem, GameObject buffobj)
    {
        var buffimg = buffobj.transform.Find("InnerImg").GetComponent<UISprite>();
        string framename = null;
        if (m_innerSpriteDic.ContainsKey(configItem.buffKey))
        {
            framename = m_innerSpriteDic[configItem.buffKey];
        }
        // A null frame name clears the sprite, and the renderer is also disabled so no empty frame
        // is drawn.
        buffimg.spriteName = framename;
        if (framename == null)
        {
            buffimg.enabled = false;
        }
    }

    static void FitBuffBorderFrame(BuffConfigItem configItem, GameObject buffobj)
    {
        var buffimg = buffobj.transform.Find("BorderImg").GetComponent<UISprite>();

        string framename = null;
        if(m_borderSpriteDic.ContainsKey(configItem.buffKey))
        {
            framename = m_borderSpriteDic[configItem.buffKey];
        }
        buffimg.spriteName = framename;
        if(framename == null)
        {
            buffimg.enabled = false;
        }
    }

    static void FitBuffTextColor(BuffConfigItem configItem, GameObject buffobj, bool bhastime)
    {
        if (!bhastime) return;
        var bufftext = buffobj.transform.Find("CDText").GetComponent<UILabel>();
        // Scales 0–255 to Unity's 0–1 range, e.g. r 255 becomes 1.0 and g 128 about 0.5. Alpha is
        // already 0–1 and is passed unchanged.
        Color color = new Color(configItem.color.r / 255.0f, configItem.color.g / 255.0f, configItem.color.b / 255.0f, configItem.color.a);
        bufftext.color = color;
    }

}
