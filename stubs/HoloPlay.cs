// Stand-in for the HoloPlay display's buttons, which can't be had here: written from the one call in
// src/. The host presses the four buttons through Input, by the names ONE, TWO, THREE and FOUR.
namespace HoloPlaySDK
{
	public enum HP_Button { ONE, TWO, THREE, FOUR }

	public static class HoloPlayButton
	{
		public static bool GetButtonDown (HP_Button button) => UnityEngine.Input.GetKeyDown (button.ToString ());
	}
}
