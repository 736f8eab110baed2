/*
 * Wraps an AudioSource. The manager fills the public fields, then Play copies them onto an
 * AudioSource, added if missing, and starts it. Update watches a small state value for the end of
 * a non-looping clip, raises AudioStop so the manager can forget this player, then destroys the
 * whole GameObject.
 */
using UnityEngine;

namespace GalriLor
{
    public class AudioSourcePlay : MonoBehaviour
    {
        public AudioClip clip;
        public string AudioName;			//声音名称
        public bool loop;					//true重复，否则只播放一次
        public float volume;				//声音大小[0,1]
        /// <summary>
        /// The source plays at volume × setVolume, for example 0.8 × 0.5 = 0.4.
        /// </summary>
        public float setVolume;				//声音大小[0,1]
        public AudioRolloffMode rolloffMode;//声音衰减模式
        private AudioSource source;			//组件
        /// <summary>
        /// 0 before Play, 1 once Play has run, 2 once the source has been seen playing. The end is
        /// checked only in state 2, so a frame before playback starts is not mistaken for the end.
        /// </summary>
        private int m_Play;					//播放状态

        /// <summary>
        /// 播放结束的委托，用时间传递解耦
        /// </summary>
        /// <param name="item"></param>
        public delegate void AudioEventHandler(AudioSourcePlay item);

        /// <summary>
        /// 播放结束的事件，用于播放管理类进行一些处理
        /// </summary>
        public event AudioEventHandler AudioStop;
        //缓存声音的一个管理类
        public object classObject;
        /// <summary>
        /// 播放声音
        /// </summary>
        public void Play()
        {
            source = gameObject.GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.clip = clip;
            source.loop = loop;
            source.volume = volume * setVolume;
            source.rolloffMode = rolloffMode;
            source.Play();
            m_Play = 1;
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            if (source != null)
            {
                source.Pause();
            }
        }
        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (source != null)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// m_Play stays 0 until Play sets source, so the first test never reads a null source. A
        /// paused or stopped non-looping source also reads as not playing and ends here.
        /// </summary>
        private void Update()
        {
            if (m_Play == 1 && source.isPlaying)
            {
                m_Play = 2;
            }
            else if (source != null && m_Play == 2 && !source.isPlaying && !loop)
            {
                //音乐播放结束后的处理
                if (AudioStop != null)
                    AudioStop(this);
                GameObject.Destroy(gameObject);
            }
        }
        /// <summary>
        /// 动态修改音量
        /// </summary>
        /// <param name="_vol"></param>
        public void SetMusicVol(float _vol)
        {
            // Before Play this only stores the value, which Play then applies.
            setVolume = _vol;
            if (source != null)
            {
                source.volume = volume * setVolume;
            }
        }
        /// <summary>
        /// 是否处于正在播放状态
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (source != null)
                {
                    return source.isPlaying;
                }
                return false;
            }
        } 
    }
}
