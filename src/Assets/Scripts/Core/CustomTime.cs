using UnityEngine;

/// <summary>
/// Additional timescale component to deal with time control in your game.
/// This component controls only specific game objects.
/// </summary>
public class CustomTime : MonoBehaviour
{
	#region Timing
	/// <summary>
	/// The time.
	/// </summary>
	float _time;

	/// <summary>
	/// Gets the time.
	/// </summary>
	/// <value>The time.</value>
	public float time
	{
		get { return _time; }
	}
	
	/// <summary>
	/// The delta time.
	/// </summary>
	float _deltaTime;

	/// <summary>
	/// Gets the delta time.
	/// </summary>
	/// <value>The delta time.</value>
	public float deltaTime
	{
		get { return _deltaTime; }
	}
	#endregion

	#region Custom Time Set
	/// <summary>
	/// The time scale.
	/// </summary>
	float _timeScale;

	/// <summary>
	/// Gets or sets the time scale.
	/// </summary>
	/// <value>The time scale.</value>
	public float timeScale
	{
		get { return _timeScale; }
		set { _timeScale = value; }
	}

	/// <summary>
	/// The pause.
	/// </summary>
	bool _pause;

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="CustomTime"/> is pause.
	/// </summary>
	/// <value><c>true</c> if pause; otherwise, <c>false</c>.</value>
	public bool pause
	{
		get { return _pause; }
		set { _pause = value; }
	}
	#endregion

	#region UIBehaviour
	void Awake()
	{
		// The clock starts from the engine time at Awake and then runs on its own.
		_time = Time.time;
		_deltaTime = Time.deltaTime;
		_timeScale = 1;
		_pause = false;
	}

	void Update()
	{
		// While paused, time stops and deltaTime keeps its last value.
		if (!pause)
		{
			// Example: with a scale of 0.5 and a frame of 0.02 s, deltaTime is 0.01 s.
			// Time.deltaTime already includes Unity's Time.timeScale, so the two scales multiply.
			_deltaTime = Time.deltaTime * _timeScale;
			_time += deltaTime;
		}
	}
	#endregion
}
