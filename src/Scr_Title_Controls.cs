/*
 * Sets par_dream to 1 once, on the first action press or on GoOn, and sends it to the animator
 * each frame with a sound. ContinueScene, when called, loads the intro scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scr_Title_Controls : MonoBehaviour {
	public Animator anim;
	float par_dream = 0;
	bool touchenabled = true;
	// Use this for initialization
	void Start () {
		par_dream = 0;
		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update () {
		anim.SetFloat ("par_dream", par_dream);
	if (touchenabled == true && (Input.GetButton("ActA") || Input.GetButton("ActB") || Input.GetButton("ActX") || Input.GetButton("ActY") || Input.GetKey("space")))
		{
			touchenabled = false;
			par_dream = 1;
            GetComponent<AudioSource>().Play();
		}
	}
	public void ContinueScene()
	{
		SceneManager.LoadScene("S-MT_2INTRO");
	}
	public void GoOn()
	{
		touchenabled = false;
		par_dream = 1;
		GetComponent<AudioSource>().Play();
	}
}
