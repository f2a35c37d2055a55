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
        // While muted, neither track is started, and unmuting later does not start them either.
        if(isMute == false)
        {
            Set(BGMType.Title);
            eternalBGM.Play();
        }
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
