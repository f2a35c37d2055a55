/*
 * Drives the end-of-run screen. Opening it resets its sub panels, fills in the distance, best and
 * remaining-distance numbers, sizes the screenshot frame, and starts a love point count-up that
 * FixedUpdate advances. The gift, draw, share, retry and title buttons ignore presses for the
 * first second after opening, and most of them cut the count-up short. Sub panels are found by
 * casting ResultSubPanelEnum to an index into subPanels, and the last one opened is recorded for
 * callers. Queued result directions play a frame after opening, unless a counted pause, such as
 * the review prompt, holds them until the matching resume.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ResultPanel : GUIPanel
{
    /// <summary>
    /// Seconds of count-up per love point gained, so 40 points run for 1.2 s.
    /// </summary>
    private const float LovePointAnimBaseTime = 0.03f;

    /// <summary>
    /// The review prompt shows when the play count is 5, 15, 25 and so on; see checkShowReview.
    /// </summary>
    private const int ReviewPanelShowCountInterval = 10;
    private const int ReviewPanelShowFirstCount = 5;
    
    [SerializeField]
    private NumericToImageUGUI distanceImageNum;

    [SerializeField]
    private GameObject[] letterBox;

    [SerializeField]
    private GameObject[] centeringIimages; // Oculus用

    private bool movedOculusPos = false;

    /// <summary>
    /// Set on each open and cleared one second later by coroutineButtonUnlockLater; while it is
    /// set, the button handlers that check it return at once.
    /// </summary>
    private bool lockAllButtons;


    /// <summary>
    /// Indexed by ResultSubPanelEnum cast to int, so the array order must follow the enum order.
    /// The Gatya and ResultDirection slots must hold GatyaSubPanel and ResultDirection for the
    /// casts below.
    /// </summary>
    [SerializeField]
    private SubPanelBase[] subPanels;
    private ResultSubPanelEnum latestOpenSubPanel = ResultSubPanelEnum.Main;

    [SerializeField]
    private RawImage screenShotImage;

    [SerializeField]
    private NumericToImageUGUI lovePointText;

    [SerializeField]
    private NumericToImageUGUI bestDistanceText;

    [SerializeField]
    private NumericToImageUGUI garekiRemainText;

    [SerializeField]
    private GameObject[] PCDisableObjects;
    [SerializeField]
    private RectTransform PCScreenShotPosition;

    [SerializeField]
    private RectTransform PCFreeGiftPos;
    [SerializeField]
    private RectTransform PCGatyaGiftPos;

    [SerializeField]
    private RectTransform lovePointAnimParent;

    [SerializeField]
    private ResultLovePointAnimItem lovePointPrefab;

    /// <summary>
    /// Spawned love point items that are still alive; DestroyLovePoint and DestroyAllLovePoint
    /// remove them.
    /// </summary>
    private List<ResultLovePointAnimItem> lovePointList = new List<ResultLovePointAnimItem>();

    /// <summary>
    /// Count-up state, set by SetLovePoint and read on each fixed step. flushedLovePointText makes
    /// the final total and the end of the gain sound happen only once.
    /// </summary>
    private float lovePointAnimStartTime;
    private float lovePointAnimEndTime;
    private int lovePointStartPoint;
    private int lovePointAddPoint;
    private bool flushedLovePointText = false;

    [SerializeField]
    private RectTransform screenshotParent;

    [SerializeField]
    private GameObject movieGiftParent;
    [SerializeField]
    private Button movieGiftButton;

    [SerializeField]
    private Text freeGiftText;

    [SerializeField]
    private Button freeGiftButton;

	[SerializeField]
	private RectTransform freeGiftParent;

    [SerializeField]
    private Text gatyaText;
    [SerializeField]
    private Button gatyaButton;

	[SerializeField]
	private RectTransform gatyaParent;

    override public void OnOpen()
    {
        base.OnOpen();
        // The pause count is cleared before initReviewSubPanel may pause again, so a count left
        // over from an earlier opening does not carry over.
        lockAllButtons = true;
        isPauseResultDirection = false;
        pauseRequestCount = 0;

        StartCoroutine(coroutineButtonUnlockLater());

        // Sub panels are reset and Main opened before the review check, so a review prompt opened
        // there becomes the recorded panel.
        initSubPanels();

        initMovieGift();
        initFreeGift();
        initGatya();
        initReviewSubPanel();
        initScreenShot();
        SetBestDistance();
        SetGarekiRemain();
        initPCButton();
        initLovePoint();

        // This runs after a frame-end wait, so it sees any pause set by initReviewSubPanel above.
        StartCoroutine(startResultDirection());
    }

    private IEnumerator coroutineButtonUnlockLater()
    {
        yield return new WaitForSeconds(1.0f);
        lockAllButtons = false;
    }

    override public void OnClose()
    {
        base.OnClose();

        // Ends the gain sound and destroys spawned items, so nothing keeps running while the panel
        // is closed.
        StopLovePointAnim();
    }

    private void initPCButton()
    {
        // Runs on every open with no platform check. It hides PCDisableObjects and moves the
        // screenshot frame (local position) and the free gift and draw groups (world position)
        // onto their marker transforms.
        foreach (var i in PCDisableObjects)
        {
            i.SetActive(false);
        }

        screenshotParent.localPosition = PCScreenShotPosition.localPosition;
        freeGiftParent.position = PCFreeGiftPos.position;
        gatyaParent.position = PCGatyaGiftPos.position;
    }

    void FixedUpdate()
    {
        // The count-up advances per fixed step, so items spawn at the fixed rate rather than once
        // per rendered frame.
        updateLovePointAnim();

    }

    public void SetDistance(float dis)
    {
        distanceImageNum.SetNumber(dis, 3);
    }

    void SetGarekiRemain()
    {
        float remain = SingletonMonoBehaviour<GarekiMgr>.Instance.GetDistanceRemain();
        garekiRemainText.SetNumber(remain, 3);
    }
    void SetBestDistance()
    {
        float dis = SingletonMonoBehaviour<ScoreMgr>.Instance.GetBestScore();
        bestDistanceText.SetNumber(dis, 3);
    }

    void initLovePoint()
    {
        SetLovePoint(SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint);
    }

    public void SetLovePoint(int lovePoint, int addPoint = 0)
    {
        // With addPoint 0 the number is shown at once. Otherwise lovePoint is the final total, and
        // the count-up starts from lovePoint minus addPoint.
        if (addPoint == 0)
        {
            lovePointText.SetNumber(lovePoint);
            // Drops the flush still due from a stopped count-up, which would show its old total.
            flushedLovePointText = true;
        }
        else
        {
            // For example, lovePoint 150 and addPoint 100 count from 50 to 150 over 3 s.
            lovePointStartPoint = lovePoint - addPoint;
            lovePointAddPoint = addPoint;
            lovePointAnimStartTime = Time.time;
            // A negative addPoint puts the end time in the past, so the next fixed step jumps
            // straight to the total.
            lovePointAnimEndTime = Time.time + (LovePointAnimBaseTime * addPoint);
            flushedLovePointText = false;

            // The gain sound is ended by the flush in updateLovePointAnim or by StopLovePointAnim.
            SingletonMonoBehaviour<SoundEffectMgr>.Instance.StartLovePointGain();
        }
    }

    private void updateLovePointAnim()
    {
        // Past the end time, the final total is written once; later steps return without work
        // until a new count-up starts.
        if (Time.time > lovePointAnimEndTime)
        {
            if (!flushedLovePointText)
            {
                flushedLovePointText = true;
                lovePointText.SetNumber(lovePointStartPoint + lovePointAddPoint);
                SingletonMonoBehaviour<SoundEffectMgr>.Instance.EndLovePointGain();
            }
            return;
        }

        float animPos = Time.time - lovePointAnimStartTime;
        float animLen = lovePointAnimEndTime - lovePointAnimStartTime;

        // Fraction of the count-up elapsed, from 0 to 1.
        float rawT = animPos / animLen;

        // Two items spawn on each fixed step during the first 80% only; with a 0.02 s step, a 3 s
        // count-up spawns about 240.
        if (rawT <= 0.8f)
        {
            for (int i = 0; i < 2; i++)
            {
                // Each item is parented to lovePointAnimParent at its origin with unit scale and
                // tracked so it can be destroyed later.
                var item = GameObject.Instantiate(lovePointPrefab);
                var r = item.GetComponent<RectTransform>();
                r.SetParent(lovePointAnimParent);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                lovePointList.Add(item);
            }
        }

        // Linear count-up truncated to int: halfway through a count from 50 adding 100, it shows
        // 100.
        float currentPoint = lovePointStartPoint + (lovePointAddPoint * rawT);
        lovePointText.SetNumber((int)currentPoint);
    }

    private void StopLovePointAnim()
    {
        // Moving the end time a second into the past makes the next fixed step flush the final
        // total if it has not been shown yet.
        lovePointAnimEndTime = Time.time - 1;
        DestroyAllLovePoint();

        SingletonMonoBehaviour<SoundEffectMgr>.Instance.EndLovePointGain();
    }

    public void DestroyLovePoint(ResultLovePointAnimItem item)
    {
        // Removes a single item, keeping lovePointList in step with the items that still exist.
        Destroy(item.gameObject);
        lovePointList.Remove(item);
    }

    public void DestroyAllLovePoint()
    {
        foreach (var item in lovePointList)
        {
            Destroy(item.gameObject);
        }
        lovePointList.Clear();
    }

    private void initSubPanels()
    {
        foreach (var p in subPanels)
        {
            p.OnOpenParentPanel();
        }

        // The main sub panel opens after every sub panel has been reset.
        OpenSubPanel((int)ResultSubPanelEnum.Main);
    }


    public SubPanelBase GetSubPanel(ResultSubPanelEnum type)
    {
        // Relies on subPanels following the enum order; a value outside the array throws.
        return subPanels[(int)type];
    }

    public void OnPressOpenSubPanel(int index)
    {
        OpenSubPanel(index);
    }

    public void OpenSubPanel(int index)
    {
        // Does not close the panel that was open before; callers such as OnPressFreeGift close
        // Main themselves.
        SubPanelBase subp = subPanels[index];

        // Records the last opened panel only; closing does not reset it, except in
        // CloseResultDirection and OnPressReviewButton.
        latestOpenSubPanel = (ResultSubPanelEnum)index;
        subp.OnOpen();
    }

    public void OnPressCloseSubPanel(int index)
    {
        CloseSubPanel(index);
    }

    public void CloseSubPanel(int index)
    {
        // Leaves latestOpenSubPanel unchanged, so GetCurrentSubPanel can still name a closed
        // panel.
        SubPanelBase subp = subPanels[index];
        subp.OnClose();
    }


    public ResultSubPanelEnum GetCurrentSubPanel()
    {
        // Returns the last panel opened through OpenSubPanel or reset to Main, not a check of what
        // is visible.
        return latestOpenSubPanel;
    }


    private void SetButtonEnable(Button btn, bool isEnable)
    {
        btn.interactable = isEnable;
    }


    //---ここからスクリーンショット


    private void initScreenShot()
    {
		// Gives the screenshot frame the canvas aspect ratio while keeping its height: a 1920×1080
		// canvas and a frame 300 high give a width of about 533.
		Canvas canvas = GetComponentInParent<Canvas>();
		RectTransform canvasRT = canvas.GetComponent<RectTransform>();

        float height = screenshotParent.rect.height;

        float baseSize = canvasRT.rect.width / canvasRT.rect.height;

        Rect rt = screenshotParent.rect;
        rt.width = height * baseSize;

        screenshotParent.sizeDelta = new Vector2(rt.width, rt.height);

    }

    public void SetScreenShot(Texture2D screenShotTexture)
    {
        screenShotImage.texture = screenShotTexture;
    }

    //---ここまでスクリーンショット


    //---ここから ムービーGift

    private void initMovieGift()
    {
        // Hides the movie gift group on every open; SetVisibleMovieGiftButton only changes whether
        // its button reacts.
        movieGiftParent.SetActive(false);
    }
    
    public void SetVisibleMovieGiftButton(bool isActive)
    {
        movieGiftButton.interactable = isActive;
    }

    public void OnPressMovieGiftButton()
    {
        if (lockAllButtons) return;

        SingletonMonoBehaviour<RewardMgr>.Instance.ShowMovieGift();
        OnClickSound();
        StopLovePointAnim();
    }


    public void OnEndMovieGift(bool canReward)
    {
        // canReward is not read; either result leaves the button non-interactable.
        SetVisibleMovieGiftButton(false);
    }


    //---ここまでムービーGIft



    //---ここからフリープレゼント

    private void initFreeGift()
    {
    }

    public void SetFreeGiftTime(int minute, int sec, long ticks)
    {
        // A positive tick count means the gift is still waiting: the text shows a two-digit
        // countdown, such as 03 and 07 for 3 min 7 s, and the button is disabled.
        if (ticks > 0)
        {
            string baseStr = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.RESULT_FREE_GIFT_REMAIN);
            freeGiftText.text = string.Format(baseStr, minute.ToString("00"), sec.ToString("00"));
        }
        else
        {
            freeGiftText.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.RESULT_FREE_GIFT);
        }
        // Zero or negative ticks enable the button.
        freeGiftButton.interactable = ticks <= 0;
    }

    public void OnPressFreeGift()
    {
        // The debug panel's free gift button also arrives here and is ignored during the lock.
        if (lockAllButtons) return;

        OnClickSound();
        StopLovePointAnim();
        SingletonMonoBehaviour<RewardMgr>.Instance.GetFreeGift();
        
        (subPanels[(int)ResultSubPanelEnum.Gatya] as GatyaSubPanel).SetCurrentDirectionType(false);
        // The Gatya sub panel is told which path led to it (false here, true after a draw) before
        // Main closes. Gatya then opens and becomes the recorded panel.
        CloseSubPanel((int)ResultSubPanelEnum.Main);
        OpenSubPanel((int)ResultSubPanelEnum.Gatya);
    }

    //---ここまでフリープレゼント


    //---ここからガチャ


    private void initGatya()
    {
        SetGatyaButtonVisible();
    }

    public void SetGatyaButtonVisible()
    {
        int lp = SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint;

        // Enabled when the points equal RewardMgr.GatyaCost or exceed it; otherwise the text shows
        // how many points are still missing.
        bool canDraw = lp >= RewardMgr.GatyaCost;
        gatyaButton.interactable = canDraw;

        if (canDraw)
        {
            gatyaText.text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.RESULT_SR_GIFT);
        }
        else
        {
            int remain = RewardMgr.GatyaCost - lp;
            string baseStr = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.RESULT_SR_GIFT_REMAIN);
            gatyaText.text = string.Format(baseStr, remain);
        }
    }
        

    public void OnPressGatya()
    {
        if (lockAllButtons) return;

        OnClickSound();
        StopLovePointAnim();
        SingletonMonoBehaviour<RewardMgr>.Instance.OnDoGatya();

        // Both read the point total again after OnDoGatya, and the zero addPoint shows it at once
        // without a count-up.
        SetGatyaButtonVisible();
        SetLovePoint(SingletonMonoBehaviour<ScoreMgr>.Instance.CurrentLovePoint);

        (subPanels[(int)ResultSubPanelEnum.Gatya] as GatyaSubPanel).SetCurrentDirectionType(true);
        CloseSubPanel((int)ResultSubPanelEnum.Main);
        OpenSubPanel((int)ResultSubPanelEnum.Gatya);
    }
    // --- ここまでガチャ

    public void OnPressBackTitle()
    {
        // Unlike the gift and share buttons, this does not stop the count-up; OnPressRetry doesn't
        // either.
        if (lockAllButtons) return;

        OnClickSound();
        SingletonMonoBehaviour<GameMgr>.Instance.OnInitTitle();
    }

    public void OnPressShareVideoButton()
    {
        if (lockAllButtons) return;

        StopLovePointAnim();

        Debug.Log("share Everyplay");
        SingletonMonoBehaviour<EveryPlayMgr>.Instance.ShowShareModal();

    }


    public void OnPressShareSNS()
    {
        if (lockAllButtons) return;

        StopLovePointAnim();
        Debug.Log("share SNS");
        // Sends the distance with two decimals, for example 1234.5 as "1234.50", together with the
        // default screenshot path.
        SingletonMonoBehaviour<SNSMgr>.Instance.ShareSNS(
            SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistance.ToString("0.00"),
            SingletonMonoBehaviour<ScreenShotMgr>.Instance.GetDefaultTexturePath());
    }



    public void OnPressRetry()
    {
        if (lockAllButtons) return;

        OnClickSound();
        SingletonMonoBehaviour<GameMgr>.Instance.RetryResult();
    }

    //--- ここからレビュー

    private void initReviewSubPanel()
    {
        // Directions wait until a review button resumes them.
        if (checkShowReview())
        {
            // The pause is counted, so the review button's single resume releases it only if
            // nothing else has also paused.
            PauseResultDirection();
            OpenSubPanel((int)ResultSubPanelEnum.Review);
        }
    }

    public void OnPressReviewButton(SaveMgr.ReviewState state)
    {
        // The chosen state is saved first, so checkShowReview uses it on later openings: Reviewed
        // stops prompts for good, and AskLater keeps the play-count schedule.
        SingletonMonoBehaviour<SaveMgr>.Instance.SaveReviewState(state);

        switch (state)
        {
            case SaveMgr.ReviewState.AskLater:
                break;

            case SaveMgr.ReviewState.Reviewed:
                SingletonMonoBehaviour<UtilityMgr>.Instance.NavigateReviewPage();

                break;
        }

        // Resuming before closing may start a queued direction a frame later.
        ResumeResultDirection();
        CloseSubPanel((int)ResultSubPanelEnum.Review);
        // Back on the main page, so Return leads to the title when no direction follows.
        latestOpenSubPanel = ResultSubPanelEnum.Main;
    }


    private bool checkShowReview()
    {
        var state = SingletonMonoBehaviour<SaveMgr>.Instance.LoadReviewState();
        var playCount = SingletonMonoBehaviour<SaveMgr>.Instance.LoadPlayCount();

        switch (state)
        {
            case SaveMgr.ReviewState.Reviewed:
                return false;
            case SaveMgr.ReviewState.None:
            case SaveMgr.ReviewState.AskLater:
                // Play counts below 5 never show the prompt; from 5 on it shows every 10th, so 5
                // and 15 show and 6 through 14 do not.
                playCount -= ReviewPanelShowFirstCount;

                if (playCount < 0)
                    return false;

                return (playCount % ReviewPanelShowCountInterval == 0);
            // Any other saved state never shows the prompt.
            default:
                return false;
        }
    }

    //--- ここまでレビュー


    //---ここからResultDirection系

    private IEnumerator startResultDirection()
    {
        // Waiting for the end of the frame lets pauses and directions set later in the same frame
        // be seen before the check.
        yield return new WaitForEndOfFrame();

        if (!isPauseResultDirection)
        {
            // Nothing happens while paused or when no direction is queued; the panel opens before
            // DequeueDirection is called on it.
            if ((subPanels[(int)ResultSubPanelEnum.ResultDirection] as ResultDirection).HasDirection())
            {
                OpenResultDirection();
                (subPanels[(int)ResultSubPanelEnum.ResultDirection] as ResultDirection).DequeueDirection();
            }
        }
    }

    private void OpenResultDirection()
    {
        OpenSubPanel((int)ResultSubPanelEnum.ResultDirection);
    }

    public void CloseResultDirection()
    {
        CloseSubPanel((int)ResultSubPanelEnum.ResultDirection);
        // Resets the recorded panel to Main, since CloseSubPanel alone would keep ResultDirection
        // recorded.
        latestOpenSubPanel = ResultSubPanelEnum.Main;
    }

    public void EnQueueResultDirection(List<ResultDirectionType> list)
    {
        (subPanels[(int)ResultSubPanelEnum.ResultDirection] as ResultDirection).EnqueueDirection(list);
    }


    // ResultDirectionを止めたりできる
    private bool isPauseResultDirection = false;
    /// <summary>
    /// Counts PauseResultDirection calls not yet matched by a resume; it is reset to 0 on each
    /// open.
    /// </summary>
    private int pauseRequestCount = 0;
    public void PauseResultDirection()
    {
        isPauseResultDirection = true;
        pauseRequestCount++;
    }

    public void ResumeResultDirection()
    {
        pauseRequestCount--;

        // The flag clears only once every pause has been matched, and a queued direction then
        // restarts after the usual frame-end wait.
        if (pauseRequestCount <= 0)
        {
            isPauseResultDirection = false;
            if ((subPanels[(int)ResultSubPanelEnum.ResultDirection] as ResultDirection).HasDirection())
            {
                StartCoroutine(startResultDirection());
            }
        }

    }





}
