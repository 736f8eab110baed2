/*
 * Singleton holding shared session flags. BreakCard sets and clears IsBreakCard, and SceneName
 * holds a settable scene name.
 */
using UnityEngine;
using GalriLor;

public class GlobalMark : Singleton<GlobalMark>
{

    private bool m_isBreakCard = false;

    private string m_SceneName = string.Empty;

    public bool IsBreakCard { get { return m_isBreakCard; } set { m_isBreakCard = value; } }

    public string SceneName { get { return m_SceneName; } set { m_SceneName = value; } }
}
