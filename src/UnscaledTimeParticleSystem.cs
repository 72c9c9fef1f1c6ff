/*
 * Steps a particle system forward by real frame time while timeScale is 0, so the effect keeps
 * moving during a pause. With IsTriggerAnimation set, this starts only after Play; otherwise it
 * starts as soon as the object is enabled.
 */
using UnityEngine;

/// <summary>
/// This Class Update the particle system without care the time.scale
/// </summary>
public class UnscaledTimeParticleSystem : MonoBehaviour
{
	public bool IsTriggerAnimation;

	private ParticleSystem _particleSystem;

	private bool _triggered;

	public void Awake ()
	{
		_particleSystem = gameObject.GetComponent<ParticleSystem>();
	}

	public void OnEnable()
	{
		_triggered = !IsTriggerAnimation;
	}

	public void OnDisable()
	{
		_triggered = false;
	}

	public void Play()
	{
		if (IsTriggerAnimation)
		{
			// Restart is true here, so the system is reset before it plays.
			_particleSystem.Simulate(Time.unscaledDeltaTime, true, true);
			_triggered = true;
		}

		_particleSystem.Play();
	}

	public void Stop ()
	{
		_particleSystem.Stop();
	}

	private void Update()
	{
		// Restart false continues the running effect; at any other timeScale, the system updates
		// normally.
		if (_triggered && Time.timeScale == 0)
			_particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
