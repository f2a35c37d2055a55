/*
 * Runs the in-play HUD. Each opening zeroes the speed needle and distance, shows the saved best
 * score and current love points, resets the pause sub panel and hides the virtual pad. Other code
 * pushes values in through the setters, and steering touches move a left or right arrow under the
 * finger. The pause button opens the pause sub panel only after GameMgr allows a pause and has
 * started it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : GUIPanel
{

    [SerializeField]
    private NumericToImageUGUI distanceImageNum;

    [SerializeField]
    private GameObject SpeedNeedle;
    [SerializeField]
    private GameObject VirtualPad;

    [SerializeField]
    private NumericToImageUGUI lovePointText;

    [SerializeField]
    private NumericToImageUGUI bestScoreText;
    /// <summary>
    /// Button hold flags, set and cleared by the press and release handlers below and reset on each
    /// open.
    /// </summary>
    private bool isDriftButtonDown = false;
    private bool isRightButtonDown = false;
    private bool isLeftButtonDown = false;

    [SerializeField]
    private GameObject leftArrow;
    [SerializeField]
    private GameObject rightArrow;

    public override void OnOpen()
    {
        base.OnOpen();
        SetSpeed(0);
        SetDistance(0);

        SetBestScore(SingletonMonoBehaviour<ScoreMgr>.Instance.GetBestScore());
        SetLovePoint(SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint);
        initPausePanel();

        isDriftButtonDown = false;
        isRightButtonDown = false;
        isLeftButtonDown = false;
        VirtualPad.SetActive(false);

    }

    public void SetDistance(float dis)
    {
        distanceImageNum.SetNumber(dis, 3);
    }
    public void SetLovePoint(int point)
    {
        lovePointText.SetNumber(point);
    }
    public void SetBestScore(float dis)
    {
        bestScoreText.SetNumber(dis, 3);
    }
    public void SetSpeed(float speed)
    {
        // The value is doubled, capped at a limit drawn anew on each call from 117 to 123, and
        // turned two degrees clockwise per unit. Speed 40 gives -160°, while speed 70 is capped
        // and lands between -234° and -246°, so at top speed the needle shifts slightly between
        // calls.
        speed *= 2;
        float maxspeed = Random.Range(117f, 123f);
        speed = Mathf.Clamp(speed, 0, maxspeed);
        float rota = -speed * 2;

        SpeedNeedle.transform.localEulerAngles = new Vector3(0, 0, rota);

    }


    public void DriftButtonDown()
    {
        isDriftButtonDown = true;
        Debug.Log("DriftStart");
    }
    public void DriftButtonUp()
    {
        isDriftButtonDown = false;
    }
    public void LeftButtonDown()
    {
        isLeftButtonDown = true;
    }
    public void LeftButtonUp()
    {
        isLeftButtonDown = false;
    }
    public void RightButtonDown()
    {
        isRightButtonDown = true;
    }
    public void RightButtonUp()
    {
        isRightButtonDown = false;
    }

    public void OnHandleStart(Touch t)
    {
        rightArrow.SetActive(false);
        leftArrow.SetActive(false);
    }
    public void OnHandleEnd()
    {
        rightArrow.SetActive(false);
        leftArrow.SetActive(false);
    }

    public void OnHandleUpdate(Touch t, float delta)
    {
        GameObject target = null;
        // Any positive delta shows the right arrow; zero or negative shows the left one, and the
        // shown arrow moves to the touch's screen position.
        if (delta > 0)
        {
            rightArrow.SetActive(true);
            leftArrow.SetActive(false);
            target = rightArrow;

        }
        else
        {
            rightArrow.SetActive(false);
            leftArrow.SetActive(true);
            target = leftArrow;
        }
        target.transform.position = t.position;
    }

    [SerializeField]
    private PauseSubPanel pausePanel;

    private void initPausePanel()
    {
        pausePanel.OnOpenParentPanel();
    }


    public void OnPressPauseButton()
    {
        // StartPause runs before the pause sub panel opens, and nothing happens when GameMgr
        // refuses a pause.
        if (!SingletonMonoBehaviour<GameMgr>.Instance.CheckCanPause()) return;

        SingletonMonoBehaviour<GameMgr>.Instance.StartPause();
        pausePanel.OnOpen();
        OnClickSound();
    }

    public void OnPressRetryButton()
    {
        SingletonMonoBehaviour<GameMgr>.Instance.RetryInGame();
        OnClickSound();
    }
}
