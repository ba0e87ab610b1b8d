/*
 * Each time the object is enabled, it randomly shows either the totem window or the regular
 * window, and every path that leaves the regular window showing also calls GBNHZshow with "lose".
 */
using UnityEngine;
using UnityEngine.UI;

public class TotemController : MonoBehaviour {

	public GameObject totemWindow;
	public GameObject regularWindow;

	/// <summary>
	/// These static counters are shared by all instances and persist across enables.
	/// </summary>
	static int totemsShown = 0;
	static int totemsSkipped = 0;

	public float totemChance = 0.5f; 

	void OnEnable () {
		// Each net shown totem adds 0.25 to the roll. For example, with totemChance 0.5 and shown
		// minus skipped at 1, the roll must fall below 0.25. GetRate("reward2") must also be
		// nonzero.
		if ( GBNHZinit.GetRate("reward2") != 0 && (Random.Range(0.0f, 1.0f) + ( 0.25f * (totemsShown - totemsSkipped) ))  < totemChance) {

			totemsShown ++;
			ShowTotem();
		}else{
			totemsSkipped ++;
			HideTotem();

            GBNHZshow.Instance.Show("lose");

        }

	}

	public void ShowTotem(){
		totemWindow.SetActive (true);
		regularWindow.SetActive (false);
	}

	public void HideTotem(){
		totemWindow.SetActive (false);
		regularWindow.SetActive (true);
	}
		
	public void OnShowTotem() {
		HideTotem ();

        GBNHZshow.Instance.Show("lose");
	}


	public void RejectTotem() {
		HideTotem ();

        GBNHZshow.Instance.Show("lose");
        }
}
