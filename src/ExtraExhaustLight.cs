/*
 * Mirrors l's color and intensity onto light each frame; removes itself once either is gone,
 * darkening light if l vanished.
 */
using UnityEngine;

public class ExtraExhaustLight : MonoBehaviour {

	public Light l;


	public Light light;
	void Update()
	{
		if (l == null)
		{
			if (light != null)
			{
				light.intensity = 0f;
			}
			Destroy(this); 
			
		return;
		}
		
		if (light == null)
		{
			Destroy(this); 
			
		return;
		}
		light.color = l.color;
		light.intensity = l.intensity;
	}
}
