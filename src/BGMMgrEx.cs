using UnityEngine;

public class BGMMgrEx : BGMMgr<BGMMgrEx>
{
    [SerializeField]
    AudioSource eternalBGM;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void InitTitle()
    {
        base.InitTitle();
        // Started even while muted: the mixer silences them, so unmuting later makes them heard.
        Set(BGMType.Title);
        eternalBGM.Play();
    }

    protected override void InitRetry()
    {
        base.InitRetry();
        if (isMute == false)
        {
            Set(BGMType.Title);
        }
    }

    protected override void InitResult()
    {
        base.InitResult();
        // Plays regardless of mute; the mixer still silences it when muted.
        Set(BGMType.GameOver);
    }

}
