/*
 * Lets directional input move focus off a UI Slider and step its value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigationElementSlider : UINavigationElement {

	Slider sldr;
	
	public override void Awake(){
		sldr = GetComponent<Slider>();
		Navigation sldrNav = sldr.navigation;
		// Turning off the slider's own navigation stops Unity from also moving or changing it on
		// the same input.
		sldrNav.mode = Navigation.Mode.None;
		sldr.navigation = sldrNav;
	}

	public override void Update(){
		// A fixed half-second delay is used here, not COOLDOWNNAV. Vertical input leaves only when
		// that neighbour is set; horizontal input moves the value by 1 and is clamped, so 9.5 on a
		// 0–10 slider becomes 10.
		if(selected && Time.realtimeSinceStartup>lastNav+0.5f){
			if((Input.GetAxis("Vertical")>0  || Input.GetAxis("Vertical2")>0) && up!=null){
				selected = false;
				up.Select(Direction.Up);
			}else if((Input.GetAxis("Vertical")<0 || Input.GetAxis("Vertical2")<0) && down!=null){
				selected = false;
				down.Select(Direction.Down);
			}else if(Input.GetAxis("Horizontal")>0 || Input.GetAxis("Horizontal2")>0){
				sldr.value = Mathf.Clamp(sldr.value + 1,(sldr.minValue),(sldr.maxValue));
				lastNav = Time.realtimeSinceStartup;
			}else if(Input.GetAxis("Horizontal")<0 || Input.GetAxis("Horizontal2")<0){
				sldr.value = Mathf.Clamp(sldr.value - 1,sldr.minValue,sldr.maxValue);
				lastNav = Time.realtimeSinceStartup;
			}
		
		}
	}
	
	public override void Select(Direction dir){
		
		// An inactive slider cannot take focus, so the request passes on in the same direction.
		if(!gameObject.activeInHierarchy){
			if(dir==Direction.Up){
				up.Select(dir);
			}else if(dir==Direction.Down){
				down.Select(dir);
			}else if(dir==Direction.Left){
				left.Select(dir);
			}else if(dir==Direction.Right){
				right.Select(dir);
			}else if(dir==Direction.None){
				Debug.LogError("Wat");
			}
		}else{
			lastNav = Time.realtimeSinceStartup;
			selected = true;
			sldr.Select();
		}
	}
}
