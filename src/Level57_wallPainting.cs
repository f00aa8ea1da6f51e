/*
 * Hides the painting background in Awake and, once the line reports it is repaired, shows the
 * painting and the number on every later frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level57_wallPainting : MonoBehaviour
{
	[SerializeField]
	private Image paintBg;
	[SerializeField]
	private CanvasGroup wallPainting;
	[SerializeField]
	private Level57_Line line;
	[SerializeField]
	private Image number;

	private void Awake()
	{
		UnityUtil.SetAlpha(this.paintBg, 0f);
	}

	private void Update()
	{
		if (this.line.bl_repair)
		{
			this.wallPainting.alpha = 1f;
			UnityUtil.SetAlpha(this.number, 1f);
		}
	}
}
