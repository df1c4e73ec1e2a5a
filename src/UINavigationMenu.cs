/*
 * Hands first focus to a chosen element when a menu opens.
 */
using UnityEngine;

public class UINavigationMenu : MonoBehaviour {

	public UINavigationElement firstSelected;
	
	public void EnableMenu(){
		firstSelected.Select(UINavigationElement.Direction.None);
	}
	
	public void DisableMenu(){
	
	}
}
