using UnityEngine;
using UnityEngine.SceneManagement;

public class Scr_Shout : MonoBehaviour
{
	public Rigidbody rigid;
	/// <summary>
	/// Lifetime in physics steps. The shout flies at 65 for 30 steps, then destroys itself.
	/// </summary>
	public float countdown = 30;
	// Use this for initialization
	void Start ()
	{
		rigid = GetComponent<Rigidbody> ();
	}
	// Update is called once per frame
	void FixedUpdate ()
	{
		rigid.velocity = transform.forward * 65;
		countdown --;
		if (countdown <= 0) {
			Destroy (gameObject);
		}
	}

}
