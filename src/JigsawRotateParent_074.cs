/*
 * Called after each piece snaps. It stops at the first piece that is off its target angle. Once
 * all pieces match, it closes the mini game and either hides the door or, if no door is assigned,
 * calls Win after 0.4 s.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class JigsawRotateParent_074 : MonoBehaviour
{
	[SerializeField] JigsawRotate_074[] items;
	[SerializeField] private MiniGame miniGame;
	[SerializeField] private Image door;

	public void CheckSuccess()
	{
		foreach (var item in items)
		{
			if (!item.RotateCorrect())
			{
				return;
			}
		}
		
		OnSuccess();
	}

	void OnSuccess()
	{
        miniGame.Close();
		if (null == door)
		{
			Timer.Schedule(0.4f, () =>
			{
				StageBase.Instance.Win();
			}, this);
		}
		else
		{
            door.gameObject.SetActive(false);

        }
	}
}
