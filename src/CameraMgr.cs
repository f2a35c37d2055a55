/*
 * Creates and drives the player camera for either a normal or an Oculus rig, chosen by the
 * serialized cameraType. spawnCamera instantiates the camera at the player's camera point with
 * AutoCam following disabled. One frame after OnEndOpening, normal play turns on AutoCam, while
 * Oculus turns on head-following through OculusCameraMove, hides the HumanBody layer and moves the
 * pivot closer. On Oculus, once the bike stops being controllable, the camera returns to AutoCam,
 * body rendering comes back and the pivot glides to its base offset, guarded to happen once per
 * round. Result and retry tear the camera down, destroying a normal one but keeping an Oculus rig
 * for reuse.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Cameras;

public class CameraMgr : ManagerBase<CameraMgr>
{
    [SerializeField]
    GameObject PlayerCameraNormal;

    [SerializeField]
    GameObject PlayerCameraOculus;

    [SerializeField]
    MinimapCamera minimapCameraPrefab;

    [SerializeField]
    PlayerCameraType cameraType;

    GameObject currentCamera;
    GameObject CenterAnchor;
    GameObject OculusCameraPivot;
    MinimapCamera currentMinimapCamera;
    /// <summary>
    /// Oculus pivot offset applied at spawn and restored by CameraBack; PivotPositionInGame (2.4
    /// up, 3 back) replaces it while head-following.
    /// </summary>
    Vector3 PivotPositionBase = new Vector3(0, 3, -6);
    Vector3 PivotPositionInGame = new Vector3(0, 2.4f, -3);
    /// <summary>
    /// Local position and scale of the UI canvas after it becomes a world-space canvas parented to
    /// the Oculus centre eye.
    /// </summary>
    Vector3 CanvasPos = new Vector3(0, 2.5f, 15);
    Vector3 CanvasScale = new Vector3(0.025f, 0.025f, 0.025f);
    /// <summary>
    /// Set by the first PlayerCullingMaskOn of a round so the restore runs only once; cleared again
    /// in deleteCamera.
    /// </summary>
    bool isGameEndCameraBack;
    [SerializeField]
    private Canvas CanvasObj;
    [SerializeField]
    private GameObject titleCamera;

    protected override void InitTitle()
    {
        base.InitTitle();
        titleCamera.SetActive(true);
    }
    protected override void EndTitle()
    {
        base.EndTitle();
        titleCamera.SetActive(false);
    }
    protected override void InitInGame()
    {
        base.InitInGame();
    }
    public void OnEndOpening()
    {
        StartCoroutine(coroutineStartAutoCam());
    }

    private IEnumerator coroutineStartAutoCam()
    {
        yield return new WaitForEndOfFrame();
        if (cameraType == PlayerCameraType.Oculus)
        {
            OculusCamMoveOn(currentCamera);
            PlayerCullingMaskOff();
        }
        else
        {
            StartAutoCam(currentCamera);
        }
    }

    protected override void EndInGame()
    {
        base.EndInGame();
        if (cameraType == PlayerCameraType.Oculus)
        {
            PlayerCullingMaskOn();
        }
    }
    protected override void EndResult()
    {
        base.EndResult();

        deleteCamera();

    }
    protected override void InitRetry()
    {
        base.InitRetry();
        deleteCamera();
    }

    protected override void Update()
    {
        base.Update();
        if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.InGame && cameraType == PlayerCameraType.Oculus)
        {
            // Checked every frame: after the first pass PlayerCullingMaskOn does nothing, but the
            // follow scripts are still switched each frame while the bike stays uncontrollable.
            if (SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer().IsBikeControllable() == false)
            {
                OculusCamMoveOff(currentCamera);
                StartAutoCam(currentCamera);
                PlayerCullingMaskOn();
            }
        }
    }

    public void spawnCamera()
    {
        Transform tra = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer().GetCameraPosition(cameraType);
        switch (cameraType)
        {
            case PlayerCameraType.Normal:
                currentCamera = Instantiate(PlayerCameraNormal, tra.position, tra.rotation);
                break;
            case PlayerCameraType.Oculus:
                // An Oculus rig is built once and reused; later spawns only move it, since
                // deleteCamera does not destroy it.
                if (currentCamera == null)
                {
                    currentCamera = Instantiate(PlayerCameraOculus, tra.position, tra.rotation);
                    CenterAnchor = currentCamera.transform.FindChild("Pivot/OVRCameraRig/TrackingSpace/CenterEyeAnchor").gameObject;
                    OculusCameraPivot = currentCamera.transform.FindChild("Pivot").gameObject;
                    OculusCameraPivot.transform.localPosition = PivotPositionBase;

                    CanvasObj.renderMode = RenderMode.WorldSpace;
                    // Parenting the canvas to the centre eye keeps the UI at a fixed spot in front
                    // of the headset view.
                    CanvasObj.transform.parent = CenterAnchor.transform;
                    CanvasObj.transform.localPosition = CanvasPos;
                    CanvasObj.transform.localScale = CanvasScale;

                }
                else
                {
                    currentCamera.transform.position = tra.position;
                    currentCamera.transform.rotation = tra.rotation;
                }
                break;
        }
        // Following stays off until StartAutoCam enables it again, for example from OnEndOpening.
        OffAutoCam(currentCamera);
    }

    private void StartAutoCam(GameObject cam)
    {
        AutoCam autocam = cam.GetComponent<AutoCam>();
        autocam.enabled = true;
        // A target is assigned only when none is set; OffAutoCam clears it, so each restart
        // fetches the human's rigidbody transform again.
        if (autocam.Target == null)
        {
            // プレイヤーのTransformはプレイヤーが生成されているかどうかで変わるため、
            // プレイヤーのコンポーネントから取得するように変更
            Transform target = SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayerHuman().GetRigidbody().transform;
            autocam.SetTarget(target);
        }
    }

    private void OffAutoCam(GameObject cam)
    {
        AutoCam autocam = cam.GetComponent<AutoCam>();
        // Unity's overloaded bool check skips cameras without an AutoCam component.
        if (autocam)
        {
            autocam.SetTarget(null);
            autocam.enabled = false;
        }
    }

    private void OculusCamMoveOn(GameObject cam)
    {
        OculusCameraMove ocmove = cam.GetComponent<OculusCameraMove>();
        ocmove.enabled = true;
        if(ocmove.GetTarget() == null)
        {
            ocmove.SetTarget(SingletonMonoBehaviour<PlayerMgr>.Instance.GetPlayer().GetOculusEyeBase().transform);
        }
    }

    private void OculusCamMoveOff(GameObject cam)
    {
        OculusCameraMove ocmove = cam.GetComponent<OculusCameraMove>();
        if (ocmove)
        {
            ocmove.SetTarget(null);
            ocmove.enabled = false;
        }
    }

    //Culling off
    private void PlayerCullingMaskOff()
    {
        // Clears the HumanBody layer bit from both eye cameras so the rider's own body is not
        // rendered while head-following.
        currentCamera.transform.FindChild("Pivot/OVRCameraRig/TrackingSpace/LeftEyeAnchor").gameObject.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("HumanBody"));
        currentCamera.transform.FindChild("Pivot/OVRCameraRig/TrackingSpace/RightEyeAnchor").gameObject.GetComponent<Camera>().cullingMask &= ~(1 << LayerMask.NameToLayer("HumanBody"));
        //カメラ位置設定
        OculusCameraPivot.transform.localPosition = PivotPositionInGame;
    }

    //Culling on
    private void PlayerCullingMaskOn()
    {
        //最後に一回だけ
        if (!isGameEndCameraBack)
        {
            isGameEndCameraBack = true;
            //AutoCam再アタッチ
            StartAutoCam(currentCamera);
            //描画復帰
            currentCamera.transform.FindChild("Pivot/OVRCameraRig/TrackingSpace/LeftEyeAnchor").gameObject.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("HumanBody");
            currentCamera.transform.FindChild("Pivot/OVRCameraRig/TrackingSpace/RightEyeAnchor").gameObject.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("HumanBody");
            //カメラ位置戻し
            StartCoroutine(CameraBack());
        }

    }
    //カメラ位置戻し
    private IEnumerator CameraBack()
    {
        while (true)
        {
            OculusCameraPivot.transform.localPosition =
                Vector3.MoveTowards(OculusCameraPivot.transform.localPosition, PivotPositionBase, 10 * Time.deltaTime);
            // MoveTowards returns the target exactly once it is within one step, so this equality
            // check does end the loop.
            if (OculusCameraPivot.transform.localPosition == PivotPositionBase)
            {
                yield break;
            }
            yield return null;
        }
    }


    private void deleteCamera()
    {
        switch (cameraType)
        {
            case PlayerCameraType.Normal:
                Destroy(currentCamera);
                break;
            case PlayerCameraType.Oculus:
                // The Oculus rig is kept alive with only its follow scripts switched off, so the
                // next spawnCamera reuses it.
                OffAutoCam(currentCamera);
                OculusCamMoveOff(currentCamera);
                break;
        }
        // Re-arms the once-per-round restore in PlayerCullingMaskOn.
        isGameEndCameraBack = false;
    }

    public bool isPlayerCameraTypeOculus()
    {
        bool isOculus = false;
        if (cameraType == PlayerCameraType.Oculus)
        {
            isOculus = true;
        }
        return isOculus;
    }

    public GameObject GetCurrentCamera()
    {
        return currentCamera;
    }

}
