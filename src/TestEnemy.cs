using UnityEngine;

public class TestEnemy : MonoBehaviour
{    
	// Update is called once per frame
	void Update ()
	{
	    // Debug trigger: set killMe in the inspector to report this enemy as killed, then hide it.
	    if (killMe == true)
	    {
	        EventManager.EnemyKilled(transform);
            killMe = false;
            gameObject.SetActive(false);
	    }
	}
    public bool killMe = false;
}
