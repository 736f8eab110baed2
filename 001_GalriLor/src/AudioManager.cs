/*
 * Keeps a table of sound entries read from XML, indexed by name, plus per-planet lists of the same
 * entries. It plays a sound by attaching an AudioSourcePlay to a GameObject. Music is tracked by
 * name, one source per name, and sound effects are tracked in lists keyed by an owner object. Both
 * kinds subscribe to the component's AudioStop event, which lets the manager forget a one-shot
 * source once it has finished; looping sources are never forgotten this way. Entries exist only
 * after LoadAudio's callback has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using GalriLor;
namespace GalriLor
{
    /// <summary>
    /// 声音管理类
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Read only when a player is set up, where it becomes that player's setVolume. Changing it
        /// later leaves sources that are already playing unchanged.
        /// </summary>
        private float m_setVolume = 1;		//设置声音大小 取值范围[0,1]
        public float SetVolume
        {
            get { return m_setVolume; }
            set { m_setVolume = value; }
        }
        //缓存声音数据，与组信息
        private Dictionary<string, AudioInfo> m_audioInfos = new Dictionary<string, AudioInfo>();
        //缓存组里包含的声音信息
        private Dictionary<AudioGroup, List<AudioInfo>> m_starAudio = new Dictionary<AudioGroup, List<AudioInfo>>();
        /// <summary>
        /// Each list is sorted by ascending ID at the end of every OnLoadXml run, and callers get
        /// the live dictionary.
        /// </summary>
        public Dictionary<AudioGroup, List<AudioInfo>> StarAudio
        {
            get { return m_starAudio; }
        }
        //已在播放的音乐列表，这样可以避免重复加载
        private Dictionary<string, AudioSourcePlay> m_playMusics = new Dictionary<string, AudioSourcePlay>();
        //已在播放的音效列表，这样可以避免重复加载
        private Dictionary<object, List<AudioSourcePlay>> m_playAudios = new Dictionary<object, List<AudioSourcePlay>>();

        /// <summary>
        /// Init runs only when the resource manager reports it has not been initialised. Play calls
        /// made before ResourceManager invokes OnLoadXml find no entry and return without playing.
        /// </summary>
        public void LoadAudio(string path,ResourceManager res)
        {
            if(!res.IsInit)
            res.Init();
            res.AddLoadXml(path, OnLoadXml);
            
        }

        /// <summary>
        /// The loaded item has to be a TextAsset; anything else leaves txt null, and reading its
        /// text throws. The elements come from XmlTool, queried with "object" and "id".
        /// </summary>
        public void OnLoadXml(object item, string path)
        {
            TextAsset txt = item as TextAsset;
            string xmlf = txt.text;
            Dictionary<string, XmlElement> dictionary = Singleton<XmlTool>.Instance.GetXmlElement(xmlf, "object", "id");
            foreach (var index in dictionary.Values)
            {
                AudioInfo info = new AudioInfo(index);

                // Names must be unique across every loaded file. A repeated or missing name makes
                // Add throw, which stops this loop, keeps the entries added so far and skips the
                // group sort.
                m_audioInfos.Add(info.GetName, info);

                // Only entries whose group text names a planet go into a list; the rest are
                // reachable by name alone.
                AudioGroup group = GetAudioGroup(info.Group);
                if (group != AudioGroup.NULL)
                {  //判断是否属于背景声音组
                    List<AudioInfo> outinf = null;
                    if (m_starAudio.TryGetValue(group, out outinf))
                    {
                        outinf.Add(info);
                    }
                    else
                    {
                        outinf = new List<AudioInfo>();
                        outinf.Add(info);
                        m_starAudio.Add(group, outinf);
                    }
                }
            }
            foreach (var item1 in m_starAudio.Values)
            {//进入场景按编号从小到大的顺序播放背景音乐
                // Uses AudioInfo.CompareTo, so IDs 7, 3, 5 end up as 3, 5, 7; lists filled by
                // earlier loads are sorted again too.
                item1.Sort();
            }
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
       /// <param name="audioName">声音名称</param>
        public void AddMusic(string audioName)
        {
            if (audioName == string.Empty || audioName == null)
                return;
            if (!m_audioInfos.ContainsKey(audioName))
                return;
            // A music already in the table is replayed on its own source, with no new object.
            if (m_playMusics.ContainsKey(audioName))
            {
                m_playMusics[audioName].Play();
                return;
            }
            // The object becomes a child of Camera.main, so a camera tagged MainCamera must exist
            // or the parent assignment throws.
            GameObject gObject = new GameObject();
            gObject.name = audioName;
            gObject.transform.parent = Camera.main.transform;
            gObject.transform.localScale = Vector3.one;
            gObject.transform.position = Vector3.zero;
            AddMusic(gObject, audioName);
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="obj"></param>
        public void AddMusic(GameObject obj, string audioName)
        {
            // This overload does no name check of its own. For a name not yet playing,
            // m_audioInfos[audioName] throws if the name was never loaded. A player already on obj
            // is reused, and loop comes from the entry's type.
            AudioSourcePlay source = null;
            if (m_playMusics.TryGetValue(audioName, out source))
            {
                source.Play();
            }
            else
            {
                source = obj.GetComponent<AudioSourcePlay>();
                if (source == null)
                {
                    source = obj.AddComponent<AudioSourcePlay>();
                }
                source.AudioName = audioName;
                source.clip = m_audioInfos[audioName].GetAudio;
                source.loop = m_audioInfos[audioName].GetType;
                source.volume = m_audioInfos[audioName].GetVolume;
                source.setVolume = m_setVolume;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.Play();
                source.AudioStop += SourceMusicStop;
                m_playMusics.Add(audioName, source);
            }
        }
        /// <summary>
        /// 当声音播放完成执行的回调
        /// </summary>
        /// <param name="item"></param>
        private void SourceMusicStop(AudioSourcePlay item)
        {
            // Runs only for non-looping music, when AudioSourcePlay sees it end just before
            // destroying its GameObject. MusicPlayFinish carries the name as content and is sent
            // before the name is removed, so handlers still find it in the table. After that,
            // AddMusic builds a fresh object.
            if (item == null)
                return;
            AudioSourcePlay source = null;
            string name = item.AudioName;
            if (m_playMusics.TryGetValue(item.AudioName, out source))
            {
                // Unity's object test is false only for a destroyed component. On the normal path
                // it is true, because the event is raised before Destroy.
                if (source)
                {
                    Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.MusicPlayFinish, this, name);
                    m_playMusics.Remove(item.AudioName);
                    source = null;
                }
            }
        }
        /// <summary>
        /// 暂停播放音乐
        /// </summary>
        /// <param name="audioName"></param>
        public void PauseMusic(string audioName)
        {
            // Unity reports a paused source as not playing, so AudioSourcePlay treats paused music
            // whose type is not "loop" as finished on its next Update and it leaves the table.
            if (audioName == string.Empty || audioName == null)
                return;
            if (m_playMusics.ContainsKey(audioName))
            {
                m_playMusics[audioName].Pause();
            }
        }
        /// <summary>
        /// 停止播放背景音乐
        /// </summary>
        /// <param name="audioName"></param>
        public void StopMusic(string audioName)
        {
            // Stopped music whose type is not "loop" ends the same way. Loop music stays in the
            // table, and PlayMusic can start it again.
            if (audioName == string.Empty || audioName == null)
                return;
            if (m_playMusics.ContainsKey(audioName))
            {
                m_playMusics[audioName].Stop();
            }
        }
        /// <summary>
        /// 删除播放背景音乐
        /// </summary>
        public void RemoveMusic()
        {
            // Destroys every music object and empties the table, leaving sound effects in
            // m_playAudios alone. Components that are already destroyed compare equal to null and
            // are skipped.
            foreach (var item in m_playMusics.Values)
            {
                if (item != null)
                {
                    item.Stop();
                    UnityEngine.Object.Destroy(item.gameObject);
                }

            }
            m_playMusics.Clear();
        }
        /// <summary>
        /// 开始播放暂停时间的背景音乐
        /// </summary>
        /// <param name="audioName"></param>
        public void PlayMusic(string audioName)
        {
            // Acts only on music still in the table and never creates a source, so a finished or
            // removed name needs AddMusic instead.
            if (audioName == string.Empty || audioName == null)
                return;
            if (m_playMusics.ContainsKey(audioName))
            {
                m_playMusics[audioName].Play();
            }
        }
        /// <summary>
        /// 检测音乐是否正在播放
        /// </summary>
        /// <param name="audioName"></param>
        /// <returns></returns>
        public bool IsMusicPlaying(string audioName)
        {
            if (audioName == string.Empty || audioName == null)
                return false;
            if (m_playMusics.ContainsKey(audioName))
            {
                return m_playMusics[audioName].isPlaying;
            }
            return false;
        }


        /// <summary>
        /// 播放其他声音
        /// </summary>
        /// <param name="audioName">声音名称</param>
        /// <param name="type">播放类型</param>
        public void AddAudioClip(object classObject, string audioName,
            AudioPlayType type = AudioPlayType.one)
        {
            // Sounds that are unknown or whose clip failed to load get no object.
            if (audioName == null || !m_audioInfos.ContainsKey(audioName) || m_audioInfos[audioName].GetAudio == null)
                return;
            // Placed at the camera's position and parented to Camera.main, so the sound moves with
            // the camera.
            GameObject gObject = new GameObject();
            gObject.name = audioName;
            gObject.transform.parent = Camera.main.transform;
            gObject.transform.localScale = Vector3.one;
            gObject.transform.position = Camera.main.transform.position;
            AddAudioClip(classObject, gObject, audioName, type);
        }
        /// <summary>
        /// 播放指定物体的声音
        /// </summary>
        /// <param name="obj"></param>
       /// <param name="type">播放类型</param>
        public void AddAudioClip(object classObject, GameObject obj, string audioName,
            AudioPlayType type = AudioPlayType.one)
        {
            // The checks are repeated because callers may use this overload directly. Any type
            // other than AudioPlayType.one makes the sound loop, and looping sounds never raise
            // AudioStop, so they stay in the owner's list.
            if (audioName == string.Empty || audioName == null)
                return;
            if (obj != null && m_audioInfos.ContainsKey(audioName) && m_audioInfos[audioName].GetAudio != null)
            {
                AudioSourcePlay source = obj.GetComponent<AudioSourcePlay>();
                if (source == null)
                {
                    source = obj.AddComponent<AudioSourcePlay>();
                }
                source.AudioName = audioName;
                source.classObject = classObject;
                source.clip = m_audioInfos[audioName].GetAudio;
                source.loop = type == AudioPlayType.one ? false : true;
                source.volume = m_audioInfos[audioName].GetVolume;
                source.setVolume = m_setVolume;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.Play();
                source.AudioStop += SourceAudioStop;
                // classObject is a dictionary key, so null throws here; all sounds started for the
                // same owner share one list.
                if (!m_playAudios.ContainsKey(classObject))
                    m_playAudios[classObject] = new List<AudioSourcePlay>();
                m_playAudios[classObject].Add(source);
            }
        }
        /// <summary>
        /// 当声音播放完成执行的回调
        /// </summary>
        /// <param name="item"></param>
        private void SourceAudioStop(AudioSourcePlay item)
        {
            // Removes a finished one-shot sound from its owner's list; the owner key stays even
            // when its list becomes empty.
            if (item != null && m_playAudios.ContainsKey(item.classObject) && m_playAudios[item.classObject].Contains(item))
            {
                m_playAudios[item.classObject].Remove(item);
                item = null;
            }
        }
        /// <summary>
        /// 获取声音分组
        /// </summary>
       /// <param name="groupName">声音分组名称</param>
       /// <returns></returns>
       private AudioGroup GetAudioGroup(string groupName)
       {
           // Example: "Mars" becomes "MARS" and maps to MARS, while "Pluto" or null gives NULL.
           AudioGroup group = AudioGroup.NULL;
           // Matching ignores case. An entry without a group is in none.
           switch ((groupName ?? string.Empty).ToUpper())
           {
               case "EARTH":
                   group = AudioGroup.EARTH;
                   break;
               case "NEPTUNE":
                   group = AudioGroup.NEPTUNE;
                   break;
               case "MARS":
                   group = AudioGroup.MARS;
                   break;
               case "VENUS":
                   group = AudioGroup.VENUS;
                   break;
               case "JUPITER":
                   group = AudioGroup.JUPITER;
                   break;
               case "MERCURY":
                   group = AudioGroup.MERCURY;
                   break;
               case "SUN":
                   group = AudioGroup.SUN;
                   break;
               case "URANUS":
                   group = AudioGroup.URANUS;
                   break;
               case "MOON":
                   group = AudioGroup.MOON;
                   break;
               case "SATURN":
                   group = AudioGroup.SATURN;
                   break;
               default:
                   break;
           }
           return group;
       }
    }
}
