/*
 * Stretches the x positions of the btn objects by the ratio of the screen aspect to a w:h design
 * aspect. Awake saves their starting positions once and then applies the resize. Pressing U
 * recomputes from those saved positions, so repeated resizes do not compound.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {

	public GameObject[] btn;
	private Vector3[] startPositions;

	public float w = 4f;
	public float h = 3f;
	private float designAspect = 1f;

	private float screenWidth, screenHeight, screenAspect;

	public void ResizeGUI()
	{
		designAspect = w / h;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		screenAspect = screenWidth / screenHeight;
		for (int i = 0; i < btn.Length; i++)
		{
			// For example, a 4:3 design (1.333) on a 16:9 screen (1.778) multiplies x by about
			// 1.333, while y and z stay unchanged.
			btn[i].transform.position = new Vector3(startPositions[i].x * screenAspect / designAspect, startPositions[i].y, startPositions[i].z);
		}
	}
	

	// Use this for initialization
	public void Awake () {
		startPositions = new Vector3[btn.Length];
		for (int i = 0; i < btn.Length; i++)
		{
			startPositions[i] = btn[i].transform.position;
		}
		ResizeGUI();
	}

	// Update is called once per frame
	public void Update ()
	{
		if (Input.GetKeyDown(KeyCode.U))
		{
			ResizeGUI();
		}	
	}
}
