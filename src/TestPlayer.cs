using UnityEngine;

public class TestPlayer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    // Registers this transform with EventManager as the player.
	    EventManager.RegisterPlayer(transform);
	}
	
}
