using UnityEngine;

public class TestAlly : MonoBehaviour
{
    public bool killMe = false;
    // Update is called once per frame
    void Update()
    {
        // Debug trigger: set killMe in the inspector to report this ally as killed, then hide it.
        if (killMe == true)
        {
            EventManager.AllyKilled(transform);
            killMe = false;
            gameObject.SetActive(false);
        }
    }
}
