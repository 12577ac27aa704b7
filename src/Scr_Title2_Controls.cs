/*
 * Starts the game from the title on a first action button or space press, or on GoOn. Either path
 * hides the renderer, destroys every child, plays a sound and loads the first cutscene three
 * seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Scr_Title2_Controls : MonoBehaviour {
public Renderer rend;
	bool touchenabled = true;
	// Use this for initialization
	void Start () 
	{
        Cursor.visible = false;
    }
	
	// Update is called once per frame
	void Update () 
	{
		// touchenabled makes only the first press count, so Begin starts once from input.
		if (touchenabled == true && (Input.GetButton("ActA") || Input.GetButton("ActB") || Input.GetButton("ActX") || Input.GetButton("ActY") || Input.GetKey("space")))
		{
			touchenabled = false;
			rend.enabled = false;
			var list = new List<GameObject>();
			foreach (Transform child in transform)
			{
				// Children are gathered into a list first and then destroyed one by one.
				list.Add(child.gameObject);
			}
			list.ForEach(child => Destroy(child));
			StartCoroutine (Begin());
			GetComponent<AudioSource>().Play();
		}
	}

	IEnumerator Begin() {
	yield return new WaitForSeconds(3);
	SceneManager.LoadScene("S-MT_2pt5CUTSCENE1");
	}
	public void GoOn()
	{
		touchenabled = false;
		rend.enabled = false;
		var list = new List<GameObject>();
		foreach (Transform child in transform)
		{
			list.Add(child.gameObject);
		}
		list.ForEach(child => Destroy(child));
		StartCoroutine (Begin());
		GetComponent<AudioSource>().Play();
	}

}
