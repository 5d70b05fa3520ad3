/*
 * Plays background music and positional sound effects from prefabs that are loaded through
 * Global.ResourceManager and carry an AudioSource. Music uses one persistent source, created on
 * first use and reconfigured after that. Effects use at most InitConfig.Config.maxAfxCount
 * persistent sources, and once that many exist the oldest one is reused.
 */
using System.Collections.Generic;
using GARMEREL.Frame.Config;
using UnityEngine;

namespace GARMEREL.Frame.Manager.Managers.AudioManager
{
    public class AudioManager : ManagerBase.ManagerBase
    {
        // 创建一个AudioSource的队列
        private Queue<AudioSource> audioSourcePool = new Queue<AudioSource>();
        private AudioSource backGroundAudio;

        protected override void OnInit()
        {
        }

        protected override void OnAfterInit()
        {
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// Makes a reused source play like the prefab's own source, including its clip and start
        /// time; its transform is left as it is.
        /// </summary>
        private void CopyAudioSource(AudioSource from, AudioSource to)
        {
            to.clip = from.clip;
            to.loop = from.loop;
            to.mute = from.mute;
            to.pitch = from.pitch;
            to.priority = from.priority;
            to.spatialize = from.spatialize;
            to.spread = from.spread;
            to.time = from.time;
            to.volume = from.volume;
            to.bypassEffects = from.bypassEffects;
            to.dopplerLevel = from.dopplerLevel;
            to.maxDistance = from.maxDistance;
            to.minDistance = from.minDistance;
            to.playOnAwake = from.playOnAwake;
            to.spatialBlend = from.spatialBlend;
            to.spatializePostEffects = from.spatializePostEffects;
        }

        public void PlayBackgroundMusic(string path)
        {
            var obj = Global.ResourceManager.LoadAsset<GameObject>(path);
            var prefabSource = obj.GetComponent<AudioSource>();
            // The first call plays the instantiated copy with its own settings; later calls stop
            // the same source and copy the new prefab's settings onto it.
            if (backGroundAudio == null)
            {
                var go = GameObject.Instantiate(obj);
                go.name = "bgm";
                Object.DontDestroyOnLoad(go);
                backGroundAudio = go.GetComponent<AudioSource>();
            }
            else
            {
                backGroundAudio.Stop();
                CopyAudioSource(prefabSource, backGroundAudio);
            }

            backGroundAudio.Play();
        }

        public void PlayAudio(string path, Vector3 position = default)
        {
            var obj = Global.ResourceManager.LoadAsset<GameObject>(path);
            var prefabSource = obj.GetComponent<AudioSource>();
            AudioSource source;

            // With maxAfxCount 3, the first three calls each instantiate a source; the fourth
            // takes back the first source, stops it even if it is still playing, and reconfigures
            // it.
            if (audioSourcePool.Count < InitConfig.Config.maxAfxCount)
            {
                var go = GameObject.Instantiate(obj);
                go.name = "afx";
                Object.DontDestroyOnLoad(go);
                source = go.GetComponent<AudioSource>();
            }
            else
            {
                source = audioSourcePool.Dequeue();
                source.Stop();
                CopyAudioSource(prefabSource, source);
            }

            source.transform.position = position;
            // Putting the source back at the tail keeps the queue at the cap and makes it the last
            // to be reused.
            audioSourcePool.Enqueue(source);
            source.Play();
        }
    }
}
