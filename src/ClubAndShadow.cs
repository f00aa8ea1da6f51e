/*
 * Drives one club-and-shadow pair of a height puzzle. Each button click steps the pair through
 * four levels and asks the parent to check the whole puzzle. Heights are the base height times (1
 * + level), so the club goes 100, 200, 300, 400. The parent sets the target level each round, the
 * light sets a taller shadow base, and the success tween shrinks both to zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClubAndShadow : MonoBehaviour
{
	[SerializeField]
	private Image club;
	[SerializeField]
	private Image shadow;
	[SerializeField]
	private Button myButton;
	[SerializeField]
	private ClubAndShadowParent myParent;
	private float normalizeClubHeight = 100f;
	private float normalizeShadowHeight = 5f;
	/// <summary>
	/// This is the target level set by the parent, while currentId is the level shown, from 0 to 3.
	/// </summary>
	private int correctId;
	private int currentId;

	public void Init()
	{
		myButton.onClick.AddListener(OnMyButtonClick);
		club.rectTransform.sizeDelta = new Vector2(club.rectTransform.sizeDelta.x, normalizeClubHeight);
		shadow.rectTransform.sizeDelta = new Vector2(shadow.rectTransform.sizeDelta.x, normalizeShadowHeight);
	}

	public void Dispose()
	{
		myButton.onClick.RemoveAllListeners();
	}

	private void OnMyButtonClick()
	{
		// Levels wrap from 3 to 0, so the fourth click returns the pair to its shortest height.
		if (currentId == 3)
		{
			currentId = 0;
		}
		else
		{
			currentId++;
		}
		club.rectTransform.sizeDelta = new Vector2(club.rectTransform.sizeDelta.x, normalizeClubHeight * (1 + currentId));
		shadow.rectTransform.sizeDelta = new Vector2(shadow.rectTransform.sizeDelta.x, normalizeShadowHeight * (1 + currentId));
		myParent.CheckCorrect();
	}

	public void SetCorrectId(int id)
	{
		this.correctId = id;
	}

	public bool CheckCorrectId()
	{
		return this.currentId == this.correctId;
	}

	public void SetShadowHeight(float shadowHeight)
	{
		// This only stores the new base; the sizes change on the next click or on
		// PlayLightDownAnim.
		this.normalizeShadowHeight = shadowHeight;
	}

	public void PlayLightDownAnim()
	{
		this.club.rectTransform.sizeDelta = new Vector2(this.club.rectTransform.sizeDelta.x, this.normalizeClubHeight * (1 + this.currentId));
		this.shadow.rectTransform.sizeDelta = new Vector2(this.shadow.rectTransform.sizeDelta.x, this.normalizeShadowHeight * (1 + this.currentId));
	}

	public void PlaySuccessAnim()
	{
		this.club.rectTransform.DOSizeDelta(new Vector2(this.club.rectTransform.sizeDelta.x, 0f), 0.4f, false);
		this.shadow.rectTransform.DOSizeDelta(new Vector2(this.shadow.rectTransform.sizeDelta.x, 0f), 0.4f, false);
	}
}
