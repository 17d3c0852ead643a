/*
 * Keeps a static lookup of the NGUI atlases assigned in iconArr, by atlas name or by array index.
 * The static GetAtlas methods use the instance set in Start, so they only work after it has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SchoolIconCenter : MonoBehaviour {

    public UIAtlas[] iconArr = null;
    private static SchoolIconCenter m_ins;

    private Dictionary<string, UIAtlas> m_atlasDic;

   
    void Start () {
        m_ins = this;
        m_atlasDic = new Dictionary<string, UIAtlas>();
        for (int i = 0; i < iconArr.Length; i++)
        {
            // Add throws on a repeated key, so every atlas in iconArr needs a distinct name.
            m_atlasDic.Add(iconArr[i].name, iconArr[i]);
        }
	}

    public static UIAtlas GetAtlas(string name)
    {
        if (name == null)
        {
            return null;
        }
        if(m_ins.m_atlasDic.ContainsKey(name))
        {
            return m_ins.m_atlasDic[name];
        }
        return null;
    }

    public static UIAtlas GetAtlas(int index)
    {
        // Unlike the name lookup, an index out of range is not checked here and throws.
        return m_ins.iconArr[index];
    }
}
