using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	private bool b;
	private int i;

	// Update is called once per frame
	void Update () {
		// Buttons show only while some menu entry is active; an empty or all-null menu hides them.
		b = false;
		foreach(GameObject b1 in menu)
		{
			if(b1 != null && b1.activeSelf == true)
			{
				b = true;
			}
		}
		foreach(GameObject b1 in btns)
		{
			if(b == false)
			{
				b1.SetActive(false);
			}
			else
			{
				b1.SetActive(true);
			}
		}
	}
}
