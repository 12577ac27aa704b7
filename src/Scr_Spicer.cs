using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stays still until its animation sends Begin, then flies forward at 55 until End destroys it.
/// </summary>
public class Scr_Spicer : MonoBehaviour
{
	public Rigidbody rigid;
	bool begin = false;
	// Use this for initialization
	void Start ()
	{
		rigid = GetComponent<Rigidbody> ();
	}
	// Update is called once per frame
	void FixedUpdate ()
	{
		if (begin == true) {
			rigid.velocity = transform.forward * 55;
		}
	}
	//Animations Events now Messages
	public void Begin()
	{
		begin = true;
	}
	public	void End()
	{
		Destroy (gameObject);
	}

}
