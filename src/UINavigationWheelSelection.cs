/*
 * Drives gamepad or keyboard navigation over the grid of wheel buttons taken from
 * CarCustomization.I.wheels, in place of Unity's own button navigation. Select gives this element
 * focus, and Update then moves a highlighted index through the grid until an edge passes focus to
 * a neighbouring element. Setup must fill btnsOptions before SelectOption runs; Select asks the
 * UICustomizationWheels component to set up when the array is still null or empty. While pnlUnlock
 * is open, navigation and confirm are both blocked. Confirming uses the "Submit" button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINavigationWheelSelection : UINavigationElement {

	UICustomizationWheelElement[] btnsOptions;
	/// <summary>
	/// Kept across Select calls, so focus comes back to the last wheel highlighted.
	/// </summary>
	public int currentOption=0;
	public GameObject pnlUnlock;
	public int gridWidth =4;
	
	public override void Awake(){
	
	}
	
	public void Setup(){
		btnsOptions = new UICustomizationWheelElement[CarCustomization.I.wheels.Length];
		for(int i =0; i<btnsOptions.Length;i++){
			// Entries follow the order of CarCustomization.I.wheels; rows are gridWidth entries
			// long.
			btnsOptions[i] = CarCustomization.I.wheels[i].wheelElement;
			Navigation btnNav = btnsOptions[i].button.navigation;
			btnNav.mode = Navigation.Mode.None;
			btnsOptions[i].button.navigation = btnNav;
		}
	}
	
	void OnDisable(){
		// Clearing selected means a re-enabled object waits for a fresh Select before it reads
		// input.
		selected = false;
	}
	
	void SelectOption(int i){
		btnsOptions[currentOption].borderHighlighted.SetActive(false);
		// With 11 wheels and gridWidth 4, moving down from index 9 asks for 13, which clamps to
		// 10, the last wheel.
		currentOption = Mathf.Clamp(i,0,btnsOptions.Length-1);
		btnsOptions[currentOption].button.Select();
		btnsOptions[currentOption].borderHighlighted.SetActive(true);
		lastNav = Time.realtimeSinceStartup;
	}
	
	public override void Update(){
		if(selected)

		{
			if(pnlUnlock.activeSelf){ //is currently unlocking - lock navigation
				return;
			}
			if(Time.realtimeSinceStartup>=lastNav+COOLDOWNNAV){

				if(Input.GetAxis("Horizontal")<0 || Input.GetAxis("Horizontal2")<0){
					// Negative horizontal input steps forward one index. On the last index, focus
					// leaves to the left neighbour.
					if(gameObject.activeInHierarchy && currentOption<btnsOptions.Length-1){
						SelectOption(currentOption+1);
					}else{
						btnsOptions[currentOption].borderHighlighted.SetActive(false);
						selected = false;
						left.Select(Direction.Right);
					}
				}else if(Input.GetAxis("Horizontal")>0 || Input.GetAxis("Horizontal2")>0){
					// Positive horizontal input steps back one index. At index 0, focus leaves to
					// the right neighbour.
					if(gameObject.activeInHierarchy && currentOption>0){
						SelectOption(currentOption - 1);
					}else{
						btnsOptions[currentOption].borderHighlighted.SetActive(false);
						selected = false;
						right.Select(Direction.Left);
					}
				}
				
				else if(Input.GetAxis("Vertical")>0 || Input.GetAxis("Vertical2")>0){
					if(gameObject.activeInHierarchy){
						SelectOption(currentOption - gridWidth);
					}
				}else if(Input.GetAxis("Vertical")<0 || Input.GetAxis("Vertical2")<0){
					if(gameObject.activeInHierarchy){
						SelectOption(currentOption + gridWidth);
					}
				}
			}
			
			// This check sits outside the cooldown, so "Submit" is read on every frame. A click
			// that shows the locked image sends focus to selectOnClick.
			if(btnsOptions[currentOption].button.interactable && Input.GetButtonDown("Submit")){
				btnsOptions[currentOption].button.onClick.Invoke();
				if(btnsOptions[currentOption].locked.enabled){
					selectOnClick.Select(Direction.None);
				}
			}
			
		
			
		}
	}
	
	public override void Select(Direction dir){
		
		if(btnsOptions == null || btnsOptions.Length==0){
			GetComponent<UICustomizationWheels>().Setup();
		}
		
		// An inactive panel cannot hold focus, so the request passes on in the same direction.
		// Direction.None has nowhere to go and logs an error.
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
				Debug.LogError("Wat " + gameObject.name);
			}
		}else{
			lastNav = Time.realtimeSinceStartup;
			selected = true;
			SelectOption(currentOption);
		}
	}
}
