/*
 * Collects PC keyboard and mouse input into fields that other managers read each frame. Update
 * refreshes Left, Right and Drift key flags and the arrow vector from the raw axes. The select key
 * starts a race from the title, or returns to the title from the main results view. Key flags live
 * in a five-slot array indexed by the InputKey value.
 */
using UnityEngine;

public class InputMgr : ManagerBase<InputMgr>
{
	private Vector2 InputMouse = new Vector2();
	/// <summary>
	/// Indexed by `(int)InputKey`, so any InputKey value above 4 would fall outside this array.
	/// </summary>
	private bool[] inputKey = new bool[5];
	private Vector2 InputArrow = new Vector2();

	public void ResetMouse()
	{
		InputMouse = Vector2.zero;
	}

	public Vector2 GetMouse()
	{
		return InputMouse;
	}

	public void SetMouse(Vector2 axis)
	{
		InputMouse = axis;
	}

	public void ResetKey()
	{
		for (int i = 0; i < inputKey.Length; i++)
			inputKey[i] = false;
	}

	public bool GetKey(InputKey key)
	{
		return inputKey[(int)key];
	}

	public void SetKey(InputKey key, bool isDown)
	{
		inputKey[(int)key] = isDown;
	}

	public Vector2 GetArrow()
	{
		return InputArrow;
	}

	private void SetArrow(Vector2 a)
	{
		InputArrow = a;
	}

	private float ParseAngle(float angle)
	{
		// Maps angles from 180 up to 360 into the negative range; for example 270 becomes -90,
		// while 90 stays 90.
		if (angle >= 180.0f)
		{
			angle -= 360.0f;
			return angle;
		}
        return angle;
	}

	protected override void Update()
	{
		UpdateKeysPC();
	}

	private void UpdateKeysPC()
	{
		bool input = Input.GetMouseButton(0);
		Vector3 mpos = Input.mousePosition;
		Vector2 arrow = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		// Left counts as held for A, the left arrow, or any negative horizontal axis value; Right
		// mirrors this on the positive side.
		SetKey(InputKey.Left, Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || arrow.x < 0 );
		SetKey(InputKey.Right, Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || arrow.x > 0) ;
		SetKey(InputKey.Drift, Input.GetKey(KeyCode.Space));
		// Up and Down are never set in UpdateKeysPC, so keyArrow.y stays 0 here.
		Vector2 keyArrow = new Vector2();
		if (GetKey(InputKey.Left))
		{
			keyArrow.x--;
		}
		if (GetKey(InputKey.Right))
		{
			keyArrow.x++;
		}
		if (GetKey(InputKey.Up))
		{
			keyArrow.y++;
		}
		if (GetKey(InputKey.Down))
		{
			keyArrow.y--;
		}
		SetArrow(keyArrow);
		// The raw axis pair is what GetArrow returns.
		InputArrow = arrow;

		//select
		if (Input.GetButtonDown("SelectKey") || Input.GetKeyDown(KeyCode.Return) ){
			switch (SingletonMonoBehaviour<GameMgr>.Instance.state)
			{
			case GameState.Title:
				SingletonMonoBehaviour<GameMgr>.Instance.OnInitGame();
				break;
			case GameState.Result:
				ResultPanel result = SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>();
				// On the results screen, the select key leads back to the title only from the Main
				// sub panel, so inner views are not skipped.
				if (result.GetCurrentSubPanel() == ResultSubPanelEnum.Main) {
					SingletonMonoBehaviour<GameMgr>.Instance.OnInitTitle();
				}
				break;
			}
		}

		//cameraType check
		if (SingletonMonoBehaviour<GameMgr>.Instance.state == GameState.Title && SingletonMonoBehaviour<CameraMgr>.Instance.isPlayerCameraTypeOculus()){
			if ( Input.GetKeyDown(KeyCode.Backspace)
				 || SingletonMonoBehaviour<CameraMgr>.Instance.isPlayerCameraTypeOculus() && Input.GetButtonDown("OculusCameraReset")){
				Debug.Log("Reset Orientation");
			}
		}
	}
}
