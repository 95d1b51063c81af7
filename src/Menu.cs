/*
 * Opens or closes the MenuList object, calling SetActive only when its active state would change.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
	public GameObject MenuList;

	public void OpenMenuList () {
		if (MenuList.activeSelf == false) {
			MenuList.SetActive (true);
		}
	}

	public void CloseMenuList(){
		if (MenuList.activeSelf == true) {
			MenuList.SetActive (false);
		}
	}

}
