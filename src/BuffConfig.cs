/*
 * Loads the buff table from a GB2312-encoded CSV into a static dictionary keyed by buff id and
 * answers lookups by id. LoadConfig clears the dictionary, skips the header line and blank lines,
 * splits each remaining line on commas and hands the fields to Parse_Buff. Parse_Buff builds a
 * BuffConfigItem and adds it. A parse error is logged and rethrown, so the load stops with only
 * the rows before the bad one kept. The singleton Instance holds no data; everything lives in
 * static members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;



public class BuffConfig
{

    static Dictionary<int, BuffConfigItem> m_buffDic = new Dictionary<int, BuffConfigItem>();

    private BuffConfig()
    {
    }

    static BuffConfig m_instance;
    public static BuffConfig Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new BuffConfig();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 加载Buff配置表
    /// </summary>
    /// <param name="csvpath"></param>
    public static void LoadConfig(string csvpath)
    {
        // A missing file throws before Clear, so any previously loaded table is kept.
        if (!File.Exists(csvpath))
        {
            throw (new Exception("BuffConfigPath is Invalid"));
        }
        m_buffDic.Clear();
        string content = File.ReadAllText(csvpath, Encoding.GetEncoding("gb2312"));
        //根据空格和换行分割数据
        StringReader reader = new StringReader(content);
        //第一行是注释
        reader.ReadLine();
        //一行行解析数据
        string line = string.Empty;
        while ((line = reader.ReadLine()) != null)
        {
            if (line == string.Empty)
            {
                continue;
            }
            //根据逗号分割单个数据
            string[] fields = line.Split(',');
            //解析一行数据
            Parse_Buff(fields);
        }
    }

    /// <summary>
    /// 解析Buff配置表
    /// </summary>
    /// 
    /// <param name="fields"></param>
    static void Parse_Buff(string[] fields)
    {
        // Expects at least 12 columns in this order: key, id, type, image, color, show flag, panel
        // time, remain time, three optional floats, description. A shorter row raises
        // IndexOutOfRangeException, which the catch logs and rethrows.
        BuffConfigItem item = new BuffConfigItem();
        try {
            item.buffKey = fields[0];
            item.buffId = Convert.ToInt32(fields[1]);
            item.buffType = fields[2];
            item.imgSource = fields[3];
            // Cuts the name at ".png", e.g. "buff_heal.png" becomes "buff_heal". Because the test
            // is index > 0, a match at position 0 is left as is.
            int index = item.imgSource.IndexOf(".png");
            if (index > 0)
            {
                item.imgSource = item.imgSource.Substring(0, index);
            }
            // "255;0;0;0.5" gives r 255, g 0, b 0, a 0.5, and "255;0;0" gives alpha 1. Fewer than
            // three parts, including an empty field, throws. More than four parts matches no
            // branch and leaves color null.
            string[] bkcolor = fields[4].Split(';');
            if (bkcolor.Count() == 4)
            {
                Vector4_Color temp = new Vector4_Color();
                temp.r = int.Parse(bkcolor[0]);
                temp.g = int.Parse(bkcolor[1]);
                temp.b = int.Parse(bkcolor[2]);
                temp.a = float.Parse(bkcolor[3]);
                item.color = temp;
            }
            else if (bkcolor.Count() == 3)
            {
                Vector4_Color temp = new Vector4_Color();
                temp.r = int.Parse(bkcolor[0]);
                temp.g = int.Parse(bkcolor[1]);
                temp.b = int.Parse(bkcolor[2]);
                temp.a = 1.0f;
                item.color = temp;
            }
            else if (bkcolor.Count() < 3)
            {
                item.color = null;
                throw (new Exception("Buff BkColor Parse failed"));
            }
            // Only the exact upper-case text "TRUE" makes the buff visible; "true" or "1" hide it.
            if (fields[5] == "TRUE")
            {
                item.bShow = true;
            }
            else
            {
                item.bShow = false;
            }
            item.commonExist = Convert.ToInt32(fields[6]);
            item.remainTime = Convert.ToInt32(fields[7]);
            // Empty optional parameters become 0 instead of failing Convert.
            if (string.IsNullOrEmpty(fields[8]))
            {
                item.param1 = 0;
            }
            else
            {
                item.param1 = Convert.ToSingle(fields[8]);
            }
            if (string.IsNullOrEmpty(fields[9]))
            {
                item.param2 = 0;
            }
            else
            {
                item.param2 = Convert.ToSingle(fields[9]);
            }
            if (string.IsNullOrEmpty(fields[10]))
            {
                item.param3 = 0;
            }
            else
            {
                item.param3 = Convert.ToSingle(fields[10]);
            }
            item.description = fields[11];

            // A repeated buffId makes Add throw, and this aborts the whole load through the
            // rethrow below.
            m_buffDic.Add(item.buffId, item);
        }
        catch(Exception ex)
        {
            Debug.LogError(ex.Message + ex.StackTrace);
            throw (ex);
        }
    }

    /// <summary>
    /// Returns null for an id that is not in the loaded table.
    /// </summary>
    public static BuffConfigItem GetBuffItem(int buffindex)
    {
        BuffConfigItem temp = null;
        if (m_buffDic.ContainsKey(buffindex))
        {
            temp = m_buffDic[buffindex];
        }
        return temp;
    }
}



/// <summary>
/// One parsed CSV row. color can be null when the color column had more than four parts.
/// </summary>
public class BuffConfigItem
{
    //index
    public string buffKey;
    public int buffId;
    public string buffType;
    public string description;

    //image resource id
    public string imgSource;

    public bool bShow;

    public Vector4_Color color;

    //面板存在时间
    public int commonExist;

    //buff存在时间
    public int remainTime;

    //备用参数1
    public float param1;
    public float param2;
    public float param3;
}

/// <summary>
/// Holds red, green and blue as 0–255 integers and alpha as a 0–1 float. BuffFactory divides only
/// r, g and b by 255. The default constructor gives alpha 0, which is fully transparent.
/// </summary>
public class Vector4_Color
{
    public int r;
    public int g;
    public int b;
    public float a;
    public Vector4_Color()
    {
        r = 0;
        g = 0;
        b = 0;
        a = 0;
    }
    public Vector4_Color(int _r, int _g, int _b, float _a)
    {
        r = _r;
        g = _g;
        b = _b;
        a = _a;
    }
}
