using UnityEngine;

/// <summary>
/// Obstacle of MiniGame30_3: touching the car sends it back to the start.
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
			_miniGame303.DoReset();
		}
	}

	[SerializeField]
	private MiniGame30_3 _miniGame303;
	[SerializeField]
	private GameObject car;
	private Rigidbody2D _rigidbody2D;
}
