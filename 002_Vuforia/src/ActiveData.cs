/*
 * Keeps a persisted set of string-to-bool flags. They are stored in PlayerPrefs under
 * GameDataManager.ActiveKey as text like "name=True,other=False,". SetData parses that text in,
 * and DataToString with SaveData writes it back.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 被激活的数据
/// </summary>
public class ActiveData
{
    Dictionary<string, bool> m_data;
    public Dictionary<string, bool> Data
    {
        get
        {
            return m_data;
        }
    }

    public ActiveData ()
    {
        m_data = new Dictionary<string,bool>();
        m_data.Clear();
    }

    public void SetData (string str)
    {
        m_data.Clear();
        if (str != null && str != string.Empty)
        {
            // The trailing comma from DataToString leaves an empty last piece, which gives one
            // part when split on '=' and is skipped. A repeated name makes Add throw, and so does
            // a value bool.Parse cannot read.
            string [] datas = str.Split(','); 
            for (int i = 0; i< datas.Length; i++)
            {
                string d1 = datas[i];
                string [] datass = d1.Split('=');
                if (datass.Length == 2)
                {
                    m_data.Add(datass[0], bool.Parse (datass[1]));
                }
            }
        }
    }

    public string DataToString ()
    {
        string back = string.Empty;
        foreach (KeyValuePair<string, bool> kv in m_data)
        {
            back += kv.Key + "=" + kv.Value.ToString() + ",";
        }
        return back;
    }

    public void SaveData ()
    {
        PlayerPrefs.SetString(GameDataManager.ActiveKey, DataToString());
        PlayerPrefs.Save();
    }

	public void AddActive (string activeName)
	{
		// Only a new, non-empty name is added, always as true, and it is saved at once.
		if (activeName != string.Empty && !m_data.ContainsKey(activeName))
        {
            m_data.Add(activeName, true);
            SaveData();
        }
    }

    public bool GetActive (string activeName)
    {
        if(m_data.ContainsKey(activeName))
        {
            return m_data[activeName];
        }
        return false;
    }
}
