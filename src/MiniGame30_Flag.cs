/*
 * Ends the car mini-game with a stage win when the car enters this flag's trigger while
 * MiniGame30_3 is open. A gravity-free Rigidbody2D exists only between StartGame and StopGame.
 */
using Escape.Core;
using UnityEngine;

public class MiniGame30_Flag : MonoBehaviour
{
	public void StartGame()
	{
		_rigidbody2D = this.gameObject.AddComponent<Rigidbody2D>();
		_rigidbody2D.gravityScale = 0;
	}

	public void StopGame()
	{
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
			_miniGame303.Close();
			StageBase.Instance.Win();
		}
	}

	[SerializeField]
	private MiniGame30_3 _miniGame303;

	[SerializeField]
	private GameObject car;
	private Rigidbody2D _rigidbody2D;
}
