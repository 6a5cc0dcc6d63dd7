using UnityEngine;

/// <summary>
/// Shakes its object around its place, then puts it back.
/// </summary>
public class ShakeObject : MonoBehaviour
{
	private Vector2 origin;
	private float strength;
	private float decay;
	private float timeLeft;

	/// <summary>
	/// Shakes by up to strength units, the strength falling by decay per second, for duration seconds.
	/// </summary>
	public void Shake(float strength, float decay, float duration)
	{
		if (timeLeft <= 0)
		{
			origin = GetComponent<RectTransform>().anchoredPosition;
		}
		this.strength = strength;
		this.decay = decay;
		timeLeft = duration;
	}

	public void StopShake()
	{
		if (timeLeft > 0)
		{
			timeLeft = 0;
			GetComponent<RectTransform>().anchoredPosition = origin;
		}
	}

	void Update()
	{
		if (timeLeft <= 0)
		{
			return;
		}

		if (timeLeft <= Time.deltaTime)
		{
			StopShake();
			return;
		}

		timeLeft -= Time.deltaTime;
		strength = System.Math.Max(0, strength - decay * Time.deltaTime);
		GetComponent<RectTransform>().anchoredPosition = origin + Random.insideUnitCircle * strength;
	}
}
