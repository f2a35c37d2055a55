/*
 * Serializable pairing of a BGM type with the audio clip to play.
 */
using UnityEngine;

[System.Serializable]
public class BGMClip
{
        public BGMType type;
        public AudioClip audioClip;
}
