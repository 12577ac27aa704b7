using UnityEngine;
using UnityEngine.SceneManagement;

public class Scr_Slide : MonoBehaviour
{
	//Animation Events now Messages
	public void End()
	{
		Destroy (gameObject);
	}
}
