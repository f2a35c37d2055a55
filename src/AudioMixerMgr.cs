/*
 * Mutes or restores BGM and SE by setting exposed mixer parameters to -80 or 0 dB, and hands out
 * the SE mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioMixerMgr : ManagerBase<AudioMixerMgr>
{
        [SerializeField]
        AudioMixer mixer;

        [SerializeField]
        AudioMixerGroup SEGroup;

        public void SetBGMMute(bool mute)
        {
                mixer.SetFloat("BGMVolume", mute ? -80 : 0);
        }

        public void SetSEMute(bool mute)
        {
                mixer.SetFloat("SEVolume", mute ? -80 : 0);
        }

        public AudioMixerGroup GetSEAudioMixerGroup()
        {
                return SEGroup;
        }
}
