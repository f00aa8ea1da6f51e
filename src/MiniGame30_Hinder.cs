using DG.Tweening;
using UnityEngine;

/// <summary>
/// Obstacle that sways between its place and place + moveOffset while the game is open; touching
/// the car sends it back to the start.
/// </summary>
public class MiniGame30_Hinder : MonoBehaviour
{
	/// <summary>
	/// As with the flag, a gravity-free Rigidbody2D is added so trigger callbacks fire.
	/// </summary>
	public void StartGame()
	{
		_rigidbody2D = this.gameObject.AddComponent<Rigidbody2D>();
		_rigidbody2D.gravityScale = 0;
		oriPos = transform.localPosition;
		moveTween = transform.DOLocalMove(oriPos + moveOffset, moveTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}

	public void StopGame()
	{
		if (moveTween != null)
		{
			moveTween.Kill();
			moveTween = null;
			transform.localPosition = oriPos;
		}
		if (_rigidbody2D != null)
		{
			Destroy(_rigidbody2D);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!_miniGame303.Open)
		{
			return;
		}
		if (other.gameObject == car)
		{
			_miniGame303.DoReset();
		}
	}

	[SerializeField]
	private MiniGame30_3 _miniGame303;
	[SerializeField]
	private GameObject car;
	[SerializeField]
	private Vector3 moveOffset;
	[SerializeField]
	private float moveTime = 1f;
	private Rigidbody2D _rigidbody2D;
	private Tweener moveTween;
	private Vector3 oriPos;
}
