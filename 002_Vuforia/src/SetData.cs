/*
 * Holds the English-language flag as an int. SetEnglishFlag reads it from its persisted string,
 * and ChangeEnglishFlag writes it back to PlayerPrefs under GameDataManager.LanguageKey.
 */
using UnityEngine;
using GalriLor;
/// <summary>
/// 设置数据
/// </summary>
public class SetData
{
    public int EnglishFlag
    {
        get
        {
            return m_englishFlag;
        }
    }
    int m_englishFlag;

    public SetData ()
    {
        
    }

    public void SaveEnglishFlag ()
    {
        PlayerPrefs.SetString(GameDataManager.LanguageKey, (m_englishFlag).ToString());
        PlayerPrefs.Save();
    }

    public void SetEnglishFlag (string str)
    {
        try
        {
            // Any text int.Parse rejects, such as an empty string, sets the flag to 0, which reads
            // as not English.
            m_englishFlag = int.Parse(str);
        }
        catch
        {
            m_englishFlag = 0;
        }
    }

    public string EnglishFlagToString ()
    {
        return m_englishFlag.ToString();
    }

    public void ChangeEnglishFlag (bool isEnglish)
    {
        if (isEnglish)
        {
            m_englishFlag = 1;
        }
        else
        {
            m_englishFlag = 0;
        }
        SaveEnglishFlag();
    }

    public bool GetEnglishFlag ()
    {
        bool isOk = false;
        // Any nonzero value counts as English, so a stored "2" reads as true.
        if (m_englishFlag != 0)
        {
            isOk = true;
        }
        else
        {
            isOk = false;
        }
        return isOk;
    }
}
