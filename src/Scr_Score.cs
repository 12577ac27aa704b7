/*
 * Keeps a static score and a pending multiplier and writes them to a Text each frame. Scoring
 * messages add flat points and grow the multiplier, and the first of them starts TheMult, which
 * after three seconds applies the multiplier and clears it. Passing each threshold grants one life
 * to both the lives display and the player, plays a sound and adds time. The active scene name
 * decides whether the text hides, shows or is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Scr_Score : MonoBehaviour
{
	public static float score;
	public Text text;
	public GameObject lives;
	public GameObject main;
	bool scorestop1 = false;
	bool scorestop2 = false;
	bool scorestop3 = false;
	bool scorestop4 = false;
	bool multiply = false;
	/// <summary>
	/// Pending bonus fraction, grown by each scoring message and applied then zeroed by
	/// MultiplyScore.
	/// </summary>
	public static float multiplier;
	public Animator anim;
	public GameObject timer;
	public AudioClip au_extra;
	// Use this for initialization
	void Awake ()
	{
		text = GetComponent<Text> ();
		score = 0;
		multiplier = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (multiply == false) {
			text.text = score.ToString ("f0");
		}
		if (multiply == true) {
			text.text = score.ToString ("f0") + " +  x " + multiplier.ToString("f1");
		}
		
		// Each threshold grants once per instance through its own flag; a jump past several in one
		// frame grants them all in that frame.
		if (score >= 25000 && scorestop1 == false)
		{

			lives.SendMessage ("IncreaseLife");
			main.SendMessage("LifeBack");
			scorestop1 = true;
            GetComponent<AudioSource>().Play();
			timer.SendMessage("IncreaseTime");
		}
		if (score >= 12500 && scorestop2 == false)
		{
			
			lives.SendMessage ("IncreaseLife");
			main.SendMessage("LifeBack");
			scorestop2 = true;
            GetComponent<AudioSource>().Play();
			timer.SendMessage("IncreaseTime");
		}
		if (score >= 250000 && scorestop3 == false)
		{
			
			lives.SendMessage ("IncreaseLife");
			main.SendMessage("LifeBack");
			scorestop3 = true;
            GetComponent<AudioSource>().Play();
			timer.SendMessage("IncreaseTime");
		}
		if (score >= 1000000 && scorestop4 == false)
		{
			
			lives.SendMessage ("IncreaseLife");
			main.SendMessage("LifeBack");
			scorestop4 = true;
            GetComponent<AudioSource>().Play();
			timer.SendMessage("IncreaseTime");
		}

		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "S-MT_3pt5CUTSCENE2")
		{
			text.enabled = false;
		}
		if (sceneName == "S-MT_4SCORE")
		{
			text.enabled = true;
			anim.enabled = false;
			transform.localScale = new Vector3 (1, 1, 1);
			if (Input.GetMouseButton(0)) {
				Destroy (gameObject);
			}
		}
		if (sceneName == "S-MT_1TITLE")
		{
			Destroy (gameObject);
		}
	}

	public void SlowlyAdd ()
	{
		score = score + 20;
	}
	void NewScore1 ()
	{
		score = score + 400;
		multiplier = multiplier + 0.15f;
		if (multiply == false) {
		multiply = true;
		// Only the first scoring message while none is pending starts TheMult; later ones only add
		// to multiplier.
		StartCoroutine (TheMult ());
		}
	}
	void NewScore2 ()
	{
		score = score + 600;
		multiplier = multiplier + 0.1f;
		if (multiply == false) {
			multiply = true;
			StartCoroutine (TheMult ());
		}
	}
	void NewScore3 ()
	{
		score = score + 800;
		multiplier = multiplier + 0.1f;
		if (multiply == false) {
			multiply = true;
			StartCoroutine (TheMult ());
		}
	}
	void BonusScore ()
	{
		score = score + 4000;
		multiplier = multiplier + 0.025f;
		if (multiply == false) {
			multiply = true;
			StartCoroutine (TheMult ());
		}
	}
	IEnumerator TheMult ()
	{
		yield return new WaitForSeconds(3f);
		MultiplyScore ();
	}
	void MultiplyScore ()
	{
		// Example: 1000, then NewScore1 twice gives 1800 with 0.3; three seconds later 1800 + 540
		// = 2340. Points added during the wait, as from SlowlyAdd, are multiplied too.
		score = score + score * multiplier;
		multiplier = 0;
		multiply = false;
	}
	
}
