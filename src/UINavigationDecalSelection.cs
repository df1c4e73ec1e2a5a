/*
 * Drives gamepad or keyboard navigation over the grid of decal buttons taken from
 * CarCustomization.I.decals, in place of Unity's own button navigation. Select gives this element
 * focus, and Update then moves a highlighted index through the grid until an edge passes focus to
 * a neighbouring element. Setup must have filled btnsOptions before SelectOption runs; Select asks
 * the UICustomizationDecal component to set up when the array is still null or empty. While
 * pnlUnlock is showing, all input is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINavigationDecalSelection : UINavigationElement {
	/// <summary>
	/// Holds one entry per decal, in the same order as CarCustomization.I.decals; null until Setup
	/// runs.
	/// </summary>
	UICustomizationDecalElement[] btnsOptions;
	int currentOption = 0;
	public GameObject pnlUnlock;
	/// <summary>
	/// Number of columns; vertical input moves the index by this much.
	/// </summary>
	public int gridWidth =4;
	
	public override void Awake(){
	
	}
	
	public void Setup(){
		// Turning off each button's Unity navigation means only this class's index logic moves
		// focus between decals.
		btnsOptions = new UICustomizationDecalElement[CarCustomization.I.decals.Length];
		for(int i =0; i<btnsOptions.Length;i++){
			btnsOptions[i] = CarCustomization.I.decals[i].decalElement;
			Navigation btnNav = btnsOptions[i].button.navigation;
			btnNav.mode = Navigation.Mode.None;
			btnsOptions[i].button.navigation = btnNav;
		}
	}
	
	void OnDisable(){
		selected = false;
	}
	
	/// <summary>
	/// Clamping keeps the index in range, so with gridWidth 4 and currentOption 2, moving up asks
	/// for -2 and lands on 0. Resetting lastNav starts a new cooldown, so one held stick step moves
	/// only one cell.
	/// </summary>
	void SelectOption(int i){
		btnsOptions[currentOption].borderHighlighted.SetActive(false);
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
					// Negative horizontal input steps to the next index. On the last index, or
					// when the object is inactive, the highlight is cleared and focus goes to the
					// left neighbour.
					if(gameObject.activeInHierarchy && currentOption<btnsOptions.Length-1){
						SelectOption(currentOption+1);
					}else{
						btnsOptions[currentOption].borderHighlighted.SetActive(false);
						selected = false;
						left.Select(Direction.Right);
					}
				}else if(Input.GetAxis("Horizontal")>0 || Input.GetAxis("Horizontal2")>0){
					// Positive horizontal input steps back one index. At index 0, focus goes to
					// the right neighbour instead.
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
			
			// This check runs outside the cooldown, so "Gas" works on every frame. If the clicked
			// decal shows its locked image, focus moves to selectOnClick.
			if(btnsOptions[currentOption].button.interactable && Input.GetButtonDown("Gas")){
				btnsOptions[currentOption].button.onClick.Invoke();
				if(btnsOptions[currentOption].locked.enabled){
					selectOnClick.Select(Direction.None);
				}
			}
		
		}
	}
	
	public override void Select(Direction dir){
		if(btnsOptions == null || btnsOptions.Length==0){
			GetComponent<UICustomizationDecal>().Setup();
		}
		
		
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
			// The current timestamp starts the cooldown, so the input that brought focus here does
			// not move it on at once.
			lastNav = Time.realtimeSinceStartup;
			selected = true;
			SelectOption(currentOption);
		}
	}
}
