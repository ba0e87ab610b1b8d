/*
 * Cycles a Text component through the texts array, advancing one entry every delta seconds of
 * unscaled time, so it keeps running when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnim : MonoBehaviour {

	public string[] texts;
	public float delta = 0.5f;
	private float nextTime;
	private int current;
	private Text txt;

	// Use this for initialization
	void Awake()
	{
		txt = GetComponent<Text>();
		txt.text = texts[current];
		nextTime = Time.unscaledTime + delta;
	}
	// Update is called once per frame
	void Update () {
		if (nextTime < Time.unscaledTime) {
			// The modulo wraps back to the first entry after the last one.
			current = (current + 1) % texts.Length;
			txt.text = texts[current];
			nextTime = Time.unscaledTime + delta;
		}
	}
}
