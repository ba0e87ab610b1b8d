/*
 * Each frame, every btns object is shown when at least one menu object is active, and all of them
 * are hidden otherwise. Null menu entries are ignored.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	private bool isMenuOpen;

	// Update is called once per frame
	void Update () {
		// The flag is reset every frame, so it reflects only the current menu state.
		isMenuOpen = false;
		foreach(GameObject entry in menu)
		{
			if(entry != null && entry.activeSelf)
			{
				isMenuOpen = true;
			}
		}
		foreach(GameObject button in btns)
		{
			if(!isMenuOpen)
			{
				button.SetActive(false);
			}
			else
			{
				button.SetActive(true);
			}
		}
	}
}
