/*
 * Opens a fixed external web address through Application.OpenURL when OpenUrlYouTube is called,
 * for example from a UI button event.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour
{
	public void OpenUrlYouTube()
	{
		Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?sub_confirmation=1");
	}
}
