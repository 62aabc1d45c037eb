/*
 * Drives the rocket's exhaust effects. The ParticleSystem on this object is the launch flame, and
 * a child tagged Booster is the booster flame. Starting and Landing turn both flames on and set a
 * duration, and Update turns them off when it runs out; on landing the booster lasts
 * landingFireOffset longer. Start overwrites the inspector timing values with 10 and 2 seconds.
 */
using UnityEngine;

public class RoketLaunchPC : MonoBehaviour
{
    private ParticleSystem _launch;
	private ParticleSystem _booster;
	private bool landing;
	private bool starting;
	public string childTag;

	private float landingTimer;
	[SerializeField] private float landingTime;
	[SerializeField] private float landingFireOffset;
    
	private float startingTimer;
	[SerializeField] private float startingTime;
	[SerializeField] private float startingFireOffset;

	private void Awake(){ }

	// Use this for initialization
	void Start () {
		_launch = GetComponent<ParticleSystem>();
		_launch.enableEmission = false;
		
		// When no child is tagged Booster, falls back to the first ParticleSystem found, which may
		// be the one on this object.
		_booster = GetComponentInChildren<ParticleSystem>();
		foreach (var particles in gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			if (particles.tag == "Booster")
			{
				_booster = particles;
			}
		}
		childTag = _booster.gameObject.tag;

		landingTimer = 0f;
		landingTime = 10f;
		landingFireOffset = 2f;
		startingTimer = 0f;
		startingTime = 10f;
		startingFireOffset = 2f;
	}

	// Update is called once per frame
	void Update ()
	{
		// Starting takes precedence, so landing does not advance while a start is running.
		if (starting)
		{
			startingTimer += Time.deltaTime;

			if (startingTimer >= startingTime)
			{
				starting = false;
				_launch.enableEmission = false;
				_booster.enableEmission = false;
			}
		}
		else if(landing)
		{
			landingTimer += Time.deltaTime;

			if (landingTimer >= landingTime)
			{
				_launch.enableEmission = false;
			}
			// With landingTime 10 and an offset of 2, the launch flame stops at 10 seconds and the
			// booster at 12.
			if (landingTimer >= landingTime + landingFireOffset)
			{
				_booster.enableEmission = false;
				landing = false;
			}
		}
    }

	public void Landing(float time)
	{
		landingTime = time;
		landing = true;
		_launch.startDelay = 0f;
		_launch.enableEmission = true;
		_booster.enableEmission = true;
		landingTimer = 0f;
	}

	public void Starting(float time)
	{
		startingTime = time;
		starting = true;
		_launch.startDelay = 0f;
		_launch.enableEmission = true;
		_booster.enableEmission = true;
		startingTimer = 0f;
	}
}
