/*
 * Plays a 3D hit sound chosen by this object's tag when something collides with it, and reports
 * the first player hit on a wood box toward an achievement. Each object plays at most one sound
 * every 0.4 seconds. Collisions inside that window are ignored completely, including the
 * achievement check. OnReset clears the once-only flag so that the box can count again.
 */
using UnityEngine;

public class CollisionEventDetector : MonoBehaviour
{
    //Throttling constant
    private const float SoundIntervalTime = 0.4f;
    private float NextAllowedSoundTime;

    //for AchieveCnt.
    private bool woodBoxPunched;

    public void OnReset(){
        woodBoxPunched = false;
    }


    void OnCollisionEnter(Collision collision)
    {
        //Throttling
        if (Time.time >= NextAllowedSoundTime)
            NextAllowedSoundTime = Time.time + SoundIntervalTime;
        else
            return;

        Sound3DType type;

        switch (tag)
        {
            case "StageObject_WoodBox": type = Sound3DType.WoodHit; checkWoodPunchAchieve(collision); break;
            case "StageObject_Barrel": type = Sound3DType.BarrelHit; break;
            case "StageObject_Fence": type = Sound3DType.FenceHit; break;
            case "StageObject_Poll": type = Sound3DType.PollHit; break;
            default: type = Sound3DType.NONE; break;
        }

        if (type != Sound3DType.NONE)
        {
            var sound = SingletonMonoBehaviour<SoundEffect3DMgr>.Instance;
            sound.SetSound(type, transform.position, null);
        }
    }

    private void checkWoodPunchAchieve(Collision collision){
        // Counts at most one punch per box until OnReset is called.
        if( collision.gameObject.tag == "PlayerBody" && !woodBoxPunched){
            woodBoxPunched = true;

            SingletonMonoBehaviour<AchieveMgr>.Instance.SetAchieveCnt( AchieveType.WOODBOX_PUNCH_CNT, 1);
            
        }
    }

}
