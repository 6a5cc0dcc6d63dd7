using System;
using UnityEngine;

/// <summary>
/// Calls back with its GameObject after a delay, unless cancelled.
/// </summary>
public class InvokeTimer : MonoBehaviour
{
	private Action<GameObject> callback;

	public void Set(Action<GameObject> callback, float delaySeconds)
	{
		this.callback = callback;
		Invoke("Fire", delaySeconds);
	}

	public void Cancel()
	{
		CancelInvoke("Fire");
	}

	void Fire()
	{
		callback(gameObject);
	}
}
