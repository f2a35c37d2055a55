using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Shows a number as digit sprites on uGUI Images, one character an image from the first; images
/// left over are hidden.
/// </summary>
public class NumericToImageUGUI : NumericToImage
{
	#region Inspector

	[SerializeField]
	private Sprite[] numberSprites = null; // 0 to 9

	[SerializeField]
	private Sprite dotSprite = null;

	[SerializeField]
	private Image[] images = null;

	#endregion

	public void SetNumber(int num)
	{
		setText(num.ToString(CultureInfo.InvariantCulture));
	}

	public void SetNumber(float num, int decimals)
	{
		setText(num.ToString("F" + decimals, CultureInfo.InvariantCulture));
	}

	private void setText(string str)
	{
		for (int i = 0; i < images.Length; i++)
		{
			images[i].gameObject.SetActive(i < str.Length);
			if (i < str.Length)
			{
				images[i].sprite = str[i] == '.' ? dotSprite : numberSprites[str[i] - '0'];
			}
		}
	}
}
