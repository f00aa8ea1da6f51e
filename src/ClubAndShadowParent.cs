/*
 * Runs the rounds of the club-and-shadow puzzle. Awake gives each club its first-round target from
 * the first answer string, where character i is the level for club i. Each club click, and the
 * light going down, calls CheckCorrect. Once the light is down and every club matches, the round
 * counter rises, the next answer loads and the lights show progress. The third solved round
 * shrinks all clubs and wins the stage 0.4 s later, matching the shrink tween.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ClubAndShadowParent : MonoBehaviour
{
	[SerializeField]
	private ClubAndShadow[] clubAndShadows;
	[SerializeField]
	private LightMove lightMove;
	[SerializeField]
	private Image[] lights;
	private List<string> answers;
	private int correctCount;

	public ClubAndShadowParent()
	{
		List<string> list = new List<string>();
		list.Add("023");
		list.Add("130");
		list.Add("202");
		this.answers = list;
	}

	private void Awake()
	{
		for (int i = 0; i < this.clubAndShadows.Length; i++)
		{
			string text = this.answers[0];
			this.clubAndShadows[i].Init();
			this.clubAndShadows[i].SetCorrectId(int.Parse(text[i].ToString()));
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < this.clubAndShadows.Length; i++)
		{
			this.clubAndShadows[i].Dispose();
		}
	}

	public void CheckCorrect()
	{
		// No round counts until the light has been moved down.
		if (!this.lightMove.GetLightDown())
		{
			return;
		}
		else
		{
			foreach (ClubAndShadow clubAndShadow in this.clubAndShadows)
			{
				if (!clubAndShadow.CheckCorrectId())
				{
					return;
				}
			}
			this.correctCount++;
			// The counter also indexes answers, so counts 1 and 2 load the second and third
			// strings; clubs keep their levels and must be clicked to the new targets.
			if (this.correctCount >= 3)
			{
				this.PlayLightAnim();
				foreach (ClubAndShadow clubAndShadow in this.clubAndShadows)
				{
					clubAndShadow.PlaySuccessAnim();
				}
				Timer.Schedule(0.4f, delegate
				{
					StageBase.Instance.Win();
				}, this);
			}
			else
			{
				for (int j = 0; j < this.clubAndShadows.Length; j++)
				{
					string text = this.answers[this.correctCount];
					this.clubAndShadows[j].SetCorrectId(int.Parse(text[j].ToString()));
				}
				this.PlayLightAnim();
			}
		}
	}

	private void PlayLightAnim()
	{
		// Flashes every light on, then after a pause fades out those past the number of rounds
		// solved, leaving solved rounds lit. The fade-outs start at 1.3 s, after the 0.3 s flash and
		// the 1 s pause.
		Sequence sequence = DOTween.Sequence();
		foreach (Image image in this.lights)
		{
			sequence.Join(image.DOFade(1f, 0.3f));
		}
		sequence.AppendInterval(1f);
		for (int i = 0; i < this.lights.Length; i++)
		{
			if (i >= this.correctCount)
			{
				sequence.Insert(1.3f, this.lights[i].DOFade(0f, 0.3f));
			}
		}
	}
}
