/*
 * Loads persisted settings. ReadData seeds each key with the current serialized default, replaces
 * it with the PlayerPrefs string or an empty string, then passes the values to ActiveData and
 * SetData.
 */
using System.Collections.Generic;
using UnityEngine;
using GalriLor;

/// <summary>
/// 游戏数据管理器
/// </summary>
public class GameDataManager : Singleton<GameDataManager>
{
    public static readonly string ActiveKey = "ActiveKey";
    public static readonly string LanguageKey = "LanguageKey";
    Dictionary<string, string> m_datas = new Dictionary<string, string>();
    ActiveData m_activeData = new ActiveData();
    SetData m_setData = new SetData();
    
    public void ReadData ()
    {
        // InitData uses Dictionary.Add, so a second ReadData on the same instance throws on the
        // existing keys.
        InitData();

        List<string> keys = new List<string>(m_datas.Keys);
        foreach (string key in keys) 
        {
            if (PlayerPrefs.HasKey(key))
            {
                m_datas[key] = PlayerPrefs.GetString(key);
            }
            else
            {
                // An empty value leaves ActiveData empty; int.Parse fails on it, so the English
                // flag falls back to 0.
                m_datas[key] = string.Empty;
            }
        }

        SetData();
    }

    void SetData ()
    {
        m_activeData.SetData(m_datas[ActiveKey]);
        m_setData.SetEnglishFlag(m_datas[LanguageKey]);
    }

    void InitData ()
    {
        m_datas.Add(ActiveKey, m_activeData.DataToString());

        m_datas.Add(LanguageKey, m_setData.EnglishFlagToString());
    }

    public ActiveData GetActiveData ()
    {
        return m_activeData;
    }

    public SetData GetSetData ()
    {
        return m_setData;
    }
}
