/*
 * Animates one love-point effect. All images start at a random point within 500 units of the
 * centre and move to the centre over 0.5 seconds, each lagging the previous one to form a trail
 * and fading as it goes. When the time is up, ResultPanel is asked to destroy the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultLovePointAnimItem : MonoBehaviour 
{
	private const float randomRange = 500;

	private const float MoveDuration = 0.5f;

	#region Inspector

	[SerializeField]
	private Image[] images = null;

	#endregion

	private float startTime;

	private Vector3 startPos;

	private void Start()
	{
		setImagePos((Vector3)Random.insideUnitCircle * randomRange);

		startPos = images[0].transform.localPosition;

		startTime = Time.time;
	}

	private void setImagePos( Vector3 pos )
	{
		foreach( Image image in images )
		{
			image.transform.localPosition = pos;
		}
	}

	private void Update()
	{
		float diff = Time.time - startTime;
		float val = diff / MoveDuration;
		if( val >= 1.0f )
		{
			SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().DestroyLovePoint( this );
		}
		else
		{
			updateMove( val );
		}
	}

	private void updateMove( float val )
	{
		for( int i = 0; i < images.Length; i++ )
		{
			
			// Each image is 0.1 behind the one before it. At val 0.5, image 2 has tval 0.3 and
			// alpha 1 - 0.5 - 0.2 + 0.2 = 0.5.
			float tval = val - i * 0.1f;
			tval = Mathf.Clamp( tval, 0.0f, 1.0f );
			images[i].transform.localPosition = Vector3.Lerp( startPos, Vector3.zero, tval );

			Color col = images[i].color;
			// The +0.2 keeps image 0 fully opaque until val reaches 0.2.
			col.a = Mathf.Clamp( 1.0f - val - i * 0.1f + 0.2f, 0.0f, 1.0f );
			images[i].color = col;
		}
	}
}
