/*
 * Turns one XML element into a sound entry. Each attribute that is present and non-empty fills a
 * field, and the clip at the resource path is then loaded through Resources at once, so building
 * an entry also loads its audio. AudioManager reads entries through the getter properties and
 * copies the clip, volume and loop flag onto a player component. It sorts its group lists through
 * CompareTo, which orders entries by ascending ID.
 */
using System.Xml;
using System;
using UnityEngine;

namespace GalriLor
{
    public class AudioInfo : IComparable
    {
        private int m_ID;
        private string m_name;
        private string m_describe;
        private string m_type;
        private string m_group;
        private string m_subGroup;
        private string m_resPath;
        private float m_volume;
        /// <summary>
        /// Loaded once in the constructor and handed unchanged to every player AudioManager sets up
        /// for this entry; it stays null when the load fails, and callers check for that.
        /// </summary>
        private AudioClip audio;
        public AudioInfo(XmlElement xnf)
        {
            // A missing or empty attribute leaves its field at the default, 0 or null. id and
            // volume are parsed with no fallback, so text such as "abc" makes the parse throw and
            // no entry is built.
            if (xnf.HasAttribute("id") && xnf.GetAttribute("id") != string.Empty)
            {
                m_ID = int.Parse(xnf.GetAttribute("id"));
            }
            if (xnf.HasAttribute("name") && xnf.GetAttribute("name") != string.Empty)
            {
                m_name = xnf.GetAttribute("name");
            }
            if (xnf.HasAttribute("describe") && xnf.GetAttribute("describe") != string.Empty)
            {
                m_describe = xnf.GetAttribute("describe");
            }
            if (xnf.HasAttribute("type") && xnf.GetAttribute("type") != string.Empty)
            {
                m_type = xnf.GetAttribute("type");
            }
            if (xnf.HasAttribute("group") && xnf.GetAttribute("group") != string.Empty)
            {
                m_group = xnf.GetAttribute("group");
            }
            if (xnf.HasAttribute("subgroup") && xnf.GetAttribute("subgroup") != string.Empty)
            {
                m_subGroup = xnf.GetAttribute("subgroup");
            }
            if (xnf.HasAttribute("resPath") && xnf.GetAttribute("resPath") != string.Empty)
            {
                m_resPath = xnf.GetAttribute("resPath");
            }
            if (xnf.HasAttribute("volume") && xnf.GetAttribute("volume") != string.Empty)
            {
                // The volume is written with a dot whatever the phone's culture, and 0 is used
                // when the attribute is missing.
                m_volume = float.Parse(xnf.GetAttribute("volume"), System.Globalization.CultureInfo.InvariantCulture);
            }
            audio = (AudioClip)Resources.Load(m_resPath, typeof(AudioClip));
            // A failed load is only logged, and the entry is still built with a null clip.
            if (audio == null)
            {
                Debug.LogError("audio not found" + m_name);
            }
        }
        public int GetID
        {
            get { return m_ID; }
        }
        public string GetName
        {
            get { return m_name; }
        }
        public string GetDescribe
        {
            get { return m_describe; }
        }
        /// <summary>
        /// True only for the exact, case-sensitive text "loop", so "Loop" or a missing type gives
        /// false. AudioManager uses it as the loop flag for music.
        /// </summary>
        public bool GetType
        {
            get { return m_type == "loop"; }
        }
        public string Group 
        {
            get { return m_group; }
        }
        public string SubGroup
        {
            get { return m_subGroup; }
        }
        public string GetResPath
        {
            get { return m_resPath; }
        }
        public float GetVolume
        {
            get { return m_volume; }
        }
        public AudioClip GetAudio 
        {
            get { return audio; }
        }

        /// <summary>
        /// 比较排序
        /// </summary>
        /// <param name="obj">比较的物体</param>
        public int CompareTo(object obj)
        {
            // An argument that is not an AudioInfo leaves info null, and the comparison below then
            // throws NullReferenceException.
            AudioInfo info = obj as AudioInfo;
            // Sorts by ascending ID. Equal IDs return 0.
            if (m_ID < info.m_ID)
                return -1;
            else
                return m_ID > info.m_ID ? 1 : 0;
        }
    }
}
