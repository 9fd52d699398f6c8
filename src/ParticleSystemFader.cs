/*
 * Fades a particle system's emission in when shown and out when hidden, then deactivates the
 * object. FixedUpdate is driven by state: 0 ramps emission from zero to the rate read in Start, 1
 * holds it, and 2 ramps it back to zero over the same timeTotal.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class ParticleSystemFader : EnvironmentElement
{
	public float timeTotal = 0.0f;
	float elapsedTotal = 0.0f;
	
	private ParticleSystem system;
	private float defaultEmitRate = 0.0f;
	
	int state = 0;
	
	public override void Start ()
	{
		base.Start ();
		system = GetComponent<ParticleSystem>();
		defaultEmitRate = system.emissionRate;
	}
	
	public override void show ()
	{
		base.show ();
		if(this.gameObject.activeSelf == false)
		{
			state = 0;
			elapsedTotal = 0.0f;
			this.gameObject.SetActive(true);
		}
	}
	
	public override void hide ()
	{
		base.hide ();
		if(this.gameObject.activeSelf == true && state != 2)
		{
			state = 2;
			elapsedTotal = 0.0f;
		}
	}
	
	void OnEnable()
	{
		elapsedTotal = 0.0f;
		state = 0;
	}
	
	void FixedUpdate()
	{
		switch(state)
		{
		case 0:
			elapsedTotal += Time.fixedDeltaTime;
			float ratio = Mathf.Clamp01(elapsedTotal / timeTotal);
			system.emissionRate = Mathf.Lerp (0.0f, defaultEmitRate, ratio);
			
			// Clamp01 makes the ratio exactly 1 once elapsed time passes timeTotal, so this test
			// ends the ramp; with timeTotal 1 and a 0.02 step that is after about 50 steps, and
			// with timeTotal 0 the ramp ends at once.
			if(ratio == 1.0f)
				state = 1;
			break;
		case 2:
			elapsedTotal += Time.fixedDeltaTime;
			float ratio2 = Mathf.Clamp01(elapsedTotal / timeTotal);
			system.emissionRate = Mathf.Lerp (defaultEmitRate, 0.0f, ratio2);
			
			if(ratio2 == 1.0f)
			{
				state = 0;
				this.gameObject.SetActive(false);
			}
			break;
		}
	}
}
