/*
 * Cycles a button's sprite and number label on each click, then asks ColorBoxParent to check every
 * box. Init adds the click listener and Dispose removes it.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ColorBox : MonoBehaviour
{
	[SerializeField]
	private Button myButton;

	[SerializeField]
	private Image myImage;

	[SerializeField]
	private Text colorNumText;

	[SerializeField]
	private ColorBoxParent boxParent;

	[SerializeField]
	private int colorId = -1;

	[SerializeField]
	private int myId;

	[SerializeField]
	private Sprite[] sprites;

	public void Init()
	{
		myButton.onClick.AddListener(MyButtonClicked);
	}

	public void Dispose()
	{
		myButton.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// True when the shown index equals this box's target index myId.
	/// </summary>
	public bool IsEquation()
	{
		return colorId == myId;
	}

	private void MyButtonClicked()
	{
		SoundHelper.PlaySound("item_click_hard");
		myImage.DOFade(1f, 0f);
		// colorId starts at -1, so the first click shows sprite 0. With eight sprites, index 7
		// wraps back to 0.
		if (colorId < sprites.Length - 1)
		{
			colorId++;
		}
		else if (colorId == sprites.Length - 1)
		{
			colorId = 0;
		}
		myImage.sprite = sprites[colorId];
		colorNumText.text = GetColorTextNum(colorId);
		boxParent.ClickFinish();
	}

	private string GetColorTextNum(int id)
	{
		return id switch
		{
			0 => "1", 
			1 => "2", 
			2 => "3", 
			3 => "5", 
			4 => "7", 
			5 => "8", 
			6 => "6", 
			7 => "4", 
			_ => "", 
		};
	}
}
