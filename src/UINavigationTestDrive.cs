/*
 * Opens the quit-test-drive panel on Start and focuses its button, unless it is already open.
 */
using UnityEngine;

public class UINavigationTestDrive : MonoBehaviour {

	public UINavigationElement selectedButton;
	
	void Update () {
		if(Input.GetButtonDown("Start") && !UIMain.I.pnlQuitTestDrive.activeSelf){
			UIMain.I.pnlQuitTestDrive.SetActive(true);
			selectedButton.Select(UINavigationElement.Direction.None);
		}
	}
}
