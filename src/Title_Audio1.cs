/*
 * After any action press or GoOn, lowers the AudioSource volume by one per second, so full volume
 * fades out in about a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Title_Audio1 : MonoBehaviour {
	bool audctrl = false;
	// Use this for initialization
	void Start () 
	{
		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	if (audctrl == true) {
		GetComponent<AudioSource>().volume -= 1f * Time.deltaTime;
	}	
		Cursor.visible = true;
		if (Input.GetButton("ActA") || Input.GetButton("ActB") || Input.GetButton("ActX") || Input.GetButton("ActY") || Input.GetKey("space"))
		{
			audctrl = true;
		}
	}
	public void GoOn()
	{
		audctrl = true;
	}
}
