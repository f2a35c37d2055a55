/*
 * Generic base for a BGM player. At Awake it builds a type-to-clip lookup from the inspector list
 * and sets its required AudioSource to loop. At Start it reads the saved mute flag and mutes the
 * mixer's BGM if set. Set switches the looping clip only when the requested type maps to a
 * different entry than the last one played, so repeated calls don't restart the track. SetIsMute
 * applies the flag to the mixer and persists it through SaveMgr.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class BGMMgr<ExType> : ManagerBase<ExType>
        where ExType : BGMMgr<ExType>
{

        [SerializeField]
        public List<BGMClip> SoundClips;

        Dictionary<BGMType, BGMClip> soundDic;
        BGMClip lastPlayedBGM;
        BGMType currentBGMType;

        protected bool isMute = false;

        protected const float DefaultVolume = 0.2f;

        protected override void Awake()
        {
                base.Awake();
                initDic();

                this.GetComponent<AudioSource>().loop = true;
        }

        protected override void Start()
        {
                base.Start();

                isMute = SingletonMonoBehaviour<SaveMgr>.Instance.LoadMuteBGM();
                if (isMute)
                {
                        SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetBGMMute(true);
                }
        }

        void initDic()
        {
                soundDic = new Dictionary<BGMType, BGMClip>();
                foreach (var p in SoundClips)
                {
                        // Dictionary.Add throws on a duplicate key, so each BGMType may appear
                        // only once in SoundClips.
                        soundDic.Add(p.type, p);
                }
        }

        public void Set(BGMType type)
        {
                BGMClip clip;
                soundDic.TryGetValue(type, out clip);
                // An unknown type logs an error and leaves the current track playing.
                if (clip == null)
                {
                        Debug.LogError("Not Found Sound : " + type.ToString());
                        return;
                }
                if (lastPlayedBGM != soundDic[type])
                {
                        this.GetComponent<AudioSource>().clip = soundDic[type].audioClip;
                        this.GetComponent<AudioSource>().Play();
                        this.GetComponent<AudioSource>().loop = true;

                        lastPlayedBGM = soundDic[type];
                }
        }

        public bool GetIsMute()
        {
                return isMute;
        }
        public void SetIsMute(bool mute)
        {
                isMute = mute;
                SingletonMonoBehaviour<AudioMixerMgr>.Instance.SetBGMMute(isMute);
                SingletonMonoBehaviour<SaveMgr>.Instance.SaveMuteBGM(mute);
        }
}
