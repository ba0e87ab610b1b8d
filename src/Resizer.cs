using UnityEngine;

public class Resizer : MonoBehaviour {

	public GameObject[] btn;
	private Vector3[] vbtn;

	public float w = 4f;
	public float h = 3f;
	private float k = 1f;

	private float cw, ch, ck;

	public void ResizeGUI()
	{
		k = w / h;
		cw = Screen.width;
		ch = Screen.height;
		ck = cw / ch;
		for (int i = 0; i < btn.Length; i++)
		{
			// Only x scales, by actual over design aspect: 16:9 on a 4:3 design multiplies x by
			// 1.33.
			btn[i].transform.position = new Vector3(vbtn[i].x * ck / k, vbtn[i].y, vbtn[i].z);
		}
	}
	

	// Use this for initialization
	public void Awake () {
		// Originals are captured once, so repeated resizes don't compound.
		vbtn = new Vector3[btn.Length];
		for (int i = 0; i < btn.Length; i++)
		{
			vbtn[i] = btn[i].transform.position;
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
