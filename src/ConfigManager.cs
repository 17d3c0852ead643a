using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The client settings, read on first use from StreamingAssets/Config/ClientConfig.json, a JSON
/// object whose keys are the field names.
/// </summary>
public class ConfigManager
{
    static ConfigManager m_ins;

    /// <summary>
    /// Address of the referee server.
    /// </summary>
    public string ServerIP;

    ConfigManager()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "Config", "ClientConfig.json");
        JsonConvert.PopulateObject(File.ReadAllText(path), this);
    }

    public static ConfigManager Instance
    {
        get
        {
            if (m_ins == null)
            {
                m_ins = new ConfigManager();
            }
            return m_ins;
        }
    }
}
