/*
 * Drives a player character that steers toward a tracked cursor object and starts one of four
 * attacks from arrow keys, number keys or HoloPlay buttons. Each attack sets an animator
 * parameter, retags the object "Rush", blocks new attacks for five seconds through StrikeAgain and
 * notifies attackbar. The animation then calls back through messages such as PrefabShout, Launch
 * and EndAni to spawn effects and, in EndAni, restore the "Player" tag. FixedUpdate pushes the
 * rigidbody forward, with countdown giving the surf attack a dash. Enemy collisions cost a life or
 * start the death sequence, and gameover or DeathClock lead to scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Scr_RotateMouse : MonoBehaviour
{
	
	public Rigidbody rigid;




	//Speed
	public float rotationSpeed = 1.0f;
	public float moveSpeed = 3.0f;
	public GameObject shout;
	public GameObject prop;
	public GameObject slide;
	public GameObject spice;
	public GameObject mis;
	public GameObject cart;

	//Speedup
	private float increaserot = 1.15f;
	public float countdown = 0;
	public Animator anim;
	private float par_pause = 0;
	private float par_bar = 0;
	private float par_shout = 0;
    private float par_surf = 0;
	private float par_mis = 0;
    private float par_die = 0;
	private float par_win = 0;
	private float par_cart = 0;
	//Retarget Stuff
	private float pointer_x;
	/// <summary>
	/// While true, Update stops turning toward the cursor; it is set by the surf attack and by
	/// hits, and cleared in EndAni.
	/// </summary>
	private bool surflock = false;

    public AudioClip au_step;

    public GameObject lives;
	public GameObject camera;
	bool gameover = false;
	float lifecount = 3;

	/// <summary>
	/// True while a new attack may start; each attack clears it and StrikeAgain restores it five
	/// seconds later, whenever the animation ends.
	/// </summary>
	private bool strikeagain = true;
	public GameObject soundfire;
	public GameObject attackbar;
	public Collider colzcart;
	public GameObject hitpres;
	public GameObject dead;

	public Transform cursor;
    private float distance;
	public GameObject realcursor;

	// Use this for initialization
	void Start ()
	{
		rigid = GetComponent<Rigidbody> ();
		par_pause = 0;
		par_bar = 0;
		par_shout = 0;
        par_surf = 0;
		par_mis = 0;
        par_die = 0;
		par_win = 0;
		par_cart = 0;
		pointer_x = Input.GetAxis ("Mouse X");
		Cursor.visible = false;
		colzcart.enabled = false;
        // Find replaces any inspector value of realcursor; if no object has this name it returns
        // null and the next line throws.
        realcursor = GameObject.Find("Realsense Cursor");
        cursor = realcursor.transform;


	}

	// Update is called once per frame
	void Update ()
	{
		// Key-down holds for one rendered frame only, and a frame may run no physics step, so the
		// attack keys are read here and not in FixedUpdate.
		if (Input.GetKeyDown ("up") || Input.GetKeyDown ("1") || HoloPlaySDK.HoloPlayButton.GetButtonDown(HoloPlaySDK.HP_Button.ONE)) {
			// An attack needs both the Player tag, restored only by EndAni, and strikeagain, so
			// none can start mid-animation or within five seconds of the last.
			if (gameObject.tag == "Player" && strikeagain == true) {
				par_shout = 1;
				gameObject.tag = "Rush";
				strikeagain = false;
				StartCoroutine (StrikeAgain ());
				Instantiate (soundfire, transform.position + transform.forward, transform.rotation);
				attackbar.SendMessage ("Fired");
			}
		}
		if (Input.GetKeyDown ("left") || Input.GetKeyDown ("2")|| HoloPlaySDK.HoloPlayButton.GetButtonDown(HoloPlaySDK.HP_Button.TWO)) {
			if (gameObject.tag == "Player" && strikeagain == true) {
				surflock = true;
				// Surf starts FixedUpdate's dash and locks steering so the dash keeps its heading.
				countdown = 60;
				par_surf = 1;
				gameObject.tag = "Rush";	
				strikeagain = false;
				StartCoroutine (StrikeAgain ());
				Instantiate (soundfire, transform.position + transform.forward, transform.rotation);
				attackbar.SendMessage ("Fired");
			}
		}
		if (Input.GetKeyDown ("right") || Input.GetKeyDown ("3")|| HoloPlaySDK.HoloPlayButton.GetButtonDown(HoloPlaySDK.HP_Button.THREE)) 
		{
			if (gameObject.tag == "Player" && strikeagain == true) 
			{
				par_bar = 1;
				strikeagain = false;
				gameObject.tag = "Rush";
				StartCoroutine (StrikeAgain());
				Instantiate (soundfire, transform.position + transform.forward, transform.rotation);
				attackbar.SendMessage ("Fired");
			}
		}
		if (Input.GetKeyDown ("down") || Input.GetKeyDown ("4")|| HoloPlaySDK.HoloPlayButton.GetButtonDown(HoloPlaySDK.HP_Button.FOUR)) 
		{
			if (gameObject.tag == "Player" && strikeagain == true) 
			{
				par_cart = 1;
				colzcart.enabled = true;
				strikeagain = false;
				gameObject.tag = "Rush";
				StartCoroutine (StrikeAgain());
				Instantiate (soundfire, transform.position + transform.forward, transform.rotation);
				attackbar.SendMessage ("Fired");

				// The cart is parented to the player so it moves with it, 5 units down and 2.15
				// forward; colzcart stays enabled until EndAni.
				Instantiate (cart, transform.position + (transform.up * -5) + (transform.forward*2.15f), transform.rotation).transform.parent = transform;
			}

		}
		// Parameters are sent every frame; attack values stay at 1 until EndAni clears them, while
		// par_die and par_win are not cleared by EndAni.
		anim.SetFloat ("par_pause", par_pause);
		anim.SetFloat ("par_bar", par_bar);
		anim.SetFloat ("par_shout", par_shout);
        anim.SetFloat("par_surf", par_surf);
		anim.SetFloat ("par_mis", par_mis);
        anim.SetFloat ("par_die", par_die);
		anim.SetFloat ("par_win", par_win);
		anim.SetFloat ("par_cart", par_cart);

        if (surflock == false)
            {
                distance = Vector3.Distance(transform.position, cursor.transform.position);
                if (Vector3.Angle(transform.forward, cursor.transform.position - transform.position) < 105f)
                {
                    Vector3 dir = cursor.position - transform.position;
                    // Dropping y keeps the turn a pure yaw; the Slerp covers part of the remaining
                    // angle each frame, about 2.6% at 60 fps, and a cursor outside the 105° cone
                    // is ignored.
                    dir.y = 0;

                    Quaternion rot = Quaternion.LookRotation(dir);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 1.55f);
                }
                
                Debug.Log (Vector3.Angle(transform.forward, cursor.transform.position - transform.position));
            }
	}


	//FIXED UPDATE-----------------------------------------------------------
	void FixedUpdate ()
	{
		// Surf trace from 60: steps reaching 59 to 31 leave velocity as it is, 30 to 1 set 45
		// forward for thirty steps, then 0 returns to moveSpeed; at rest countdown dips to -1 and
		// is clamped back to 0.
		countdown--;
		if (countdown >= 1 && countdown <= 30) {

			rigid.velocity = transform.forward * 45;

		}
		if (countdown <= 0) {
			countdown = 0;
			rigid.velocity = transform.forward * moveSpeed;
		}
		if (countdown <= 0 && lifecount <= -1) {
			countdown = 0;
			rigid.velocity = transform.forward * 0;
		}
	}




	//OTHER STUFF ----------------
	void OnCollisionEnter (Collision col)
	{
		// This branch retags to Missile, so a hit taking lifecount from 1 to 0 fails the death
		// branch's Player check in the same call; the next Enemy hit while tagged Player does not.
		if (col.gameObject.tag == "Enemy" && gameObject.tag == "Player" && lifecount >= 1) {
			Instantiate (hitpres, transform.position, transform.rotation);
			gameObject.tag = "Missile";
			par_mis = 1;
			surflock = true;
			lifecount = lifecount  - 1;
			lives.SendMessage ("DecreaseLife");
            
		}
		// gameover makes the next EndAni load the score scene once the death animation ends.
		if (col.gameObject.tag == "Enemy" && gameObject.tag == "Player" && lifecount <= 0) {
			Instantiate (dead, transform.position, transform.rotation);
			gameObject.tag = "Dying";
			par_die = 1;
			moveSpeed = 0;
			surflock = true;
			gameover = true;
		}

		// par_pause stays 1 while touching a Barrier and is cleared in OnCollisionExit.
		if (col.gameObject.tag == "Barrier") {
			par_pause = 1;
		}	
	}
	void OnCollisionExit (Collision col)
	{
		if (col.gameObject.tag == "Barrier") {
			par_pause = 0;
		}	
	}
	//Animation Events are now Messages
	public void Step()
	{
		GetComponent<AudioSource>().Play();
	}
	/// <summary>
	/// Clears attack and hit parameters, the surf lock and the cart collider, and retags to Player,
	/// which allows attacks again once strikeagain is also true.
	/// </summary>
	public void EndAni ()
	{
		par_bar = 0;
		par_shout = 0;
        par_surf = 0;
		par_mis = 0;
		par_cart = 0;
		surflock = false;
		colzcart.enabled = false;
		gameObject.tag = "Player";
		if (gameover == true) {
			SceneManager.LoadScene("S-MT_4SCORE");
		}
	}
	public void PrefabProp ()
	{
		Instantiate (prop, transform.position + transform.forward *12 + transform.right * -1, transform.rotation);
	}
	public void PrefabShout ()
	{
		Instantiate (shout, transform.position + transform.forward, transform.rotation);
	}
	public void PrefabSpicer ()
	{
		Instantiate (spice, transform.position + transform.forward * 5, transform.rotation);
	}
	public void Sliding ()
	{
		Instantiate (slide, transform.position + transform.forward *1, transform.rotation);
	}
	public void Launch ()
	{
		Instantiate (mis, transform.position + transform.forward*5, transform.rotation);
	}
	//DIE

	public void Die () {
		SceneManager.LoadScene("S-MT_4SCORE");
	}

	/// <summary>
	/// Scr_Score sends this with each life bonus, alongside IncreaseLife to the lives display.
	/// </summary>
	public void LifeBack ()
	{
		lifecount = lifecount + 1;
	}

	/// <summary>
	/// Scr_Timer sends this when time runs out: it plays the win animation, slows forward speed to
	/// 1.75 and loads the cutscene after five seconds.
	/// </summary>
	public void DeathClock ()
	{
		par_win = 1;
		StartCoroutine (WinClock());
		moveSpeed = 1.75f;

	}

	IEnumerator WinClock() {
		yield return new WaitForSeconds(5);
		SceneManager.LoadScene("S-MT_3pt5CUTSCENE2");
	}

	/// <summary>
	/// Runs once per attack; attackbar gets Fired when the attack starts and Reload here.
	/// </summary>
	IEnumerator StrikeAgain() {

		yield return new WaitForSeconds (5);
		strikeagain = true;
		attackbar.SendMessage ("Reload");
	}
}
