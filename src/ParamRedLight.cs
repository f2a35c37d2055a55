/*
 * Shows a count of lights: the first num entries of Lights are on and the rest are off. SetLight
 * either applies the count at once or leaves Update to step toward it over time. In fade mode, the
 * on/off result goes into isLightList, and Update turns it into a gradual alpha change instead of
 * toggling the objects.
 */
using UnityEngine;

public class ParamRedLight : MonoBehaviour 
{
	[SerializeField]
	public GameObject[] Lights = null;


	private bool[] isLightList;

	private int targetLightNum;
	private float currentLightNum;

	private bool isAnim;

	private bool isFade;

	private float lightChangeSpeed = 5.0f;

	private void Awake()
	{
		isLightList = new bool[Lights.Length];
	}

	public void SetLight( int num, bool immediate = true, bool fade = false )
	{
		targetLightNum = num;
		isFade = fade;
		if( immediate )
		{
			isAnim = false;
			currentLightNum = num;
			SetLightNow( num );
		}
		else
		{
			isAnim = true;
		}
	}


	private void SetLightNow( int num )
	{
		for( int i = 0; i < Lights.Length; i++ )
		{
			
			if (isFade) {
				isLightList[i] = i < num;
			} else {
				Lights[i].SetActive(i < num);		
			}
		}
	}



	private void Update()
	{
		if( isFade )
		{
			lightFade();
		}

		if( !isAnim )
		{
			return;
		}

		float diff = currentLightNum - targetLightNum;

		if( Mathf.Abs( diff ) <= 1.0f )
		{
			isAnim = false;
			SetLightNow( targetLightNum );
			return;
		}

		// Moves at 5 lights per second toward the target. For example, going from 0 to 4,
		// currentLightNum rises until it is within 1 of 4 (about 3), and then the check above
		// snaps it to exactly 4.
		currentLightNum += ( diff < 0.0f ? lightChangeSpeed : -lightChangeSpeed ) * Time.deltaTime;

		SetLightNow( Mathf.RoundToInt( currentLightNum ) );
	}

	private void lightFade()
	{
		for (int i = 0; i < Lights.Length; i++) {
			GameObject light = Lights [i];

			bool isTargetLight = isLightList [i];

			CanvasRenderer renderer = light.GetComponent<CanvasRenderer>();
			Color lightColor = renderer.GetColor();
			// Each frame, alpha closes 20% of the remaining gap, so how fast the fade finishes
			// depends on frame rate.
			lightColor.a = Mathf.Lerp(lightColor.a, isTargetLight ? 1.0f : 0.0f, 0.2f);
			renderer.SetColor( lightColor);
		}
	}
}
