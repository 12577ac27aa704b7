/*
 * Counts down a static time shown as "TIME n", lowered by Tock messages and raised 30 by
 * IncreaseTime. The first frame time falls below zero, it sends DeathClock to the player and the
 * enemy parent once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scr_Timer : MonoBehaviour {
	public static int time;
	public Text text;
	public GameObject player;
	public GameObject enemyparent;

	bool lockdeath = false;

	// Use this for initialization
	void Awake () {
		text = GetComponent<Text> ();
		time = 60;
	}
	
	// Update is called once per frame
	void Update () {
		if (time >= 0) {
		text.text = "TIME " + time;
		}
		if (time <= -1 && lockdeath == false) {
			lockdeath = true;
			text.text = "AMERICAN HEALTH CARE ACT ©";
			transform.localScale = new Vector3 (0.45f, 0.45f, 0.45f);
			player.SendMessage ("DeathClock");
			enemyparent.SendMessage ("DeathClock");
		}
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "S-MT_3pt5CUTSCENE2" || sceneName == "S-MT_4SCORE")
		{
			Destroy (gameObject);
		}
	}
	public void Tock()
	{
		time -- ;
		// Plays the tick sound for each of the last six counts, 5 down to 0.
		if (time <= 5 && time >= 0) {
			GetComponent<AudioSource>().Play();
		}
	}
	public void IncreaseTime ()
	{
		time = time + 30;
	}
}
