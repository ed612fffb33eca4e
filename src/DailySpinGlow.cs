/*
 * Turns the glow on when stored free spins (2 if the key is absent) or stored paid spins are above
 * zero, and off otherwise.
 */
using UnityEngine;
using WelbeVel.Serialize;

public class DailySpinGlow : MonoBehaviour {

    public GameObject Glow;

	void Start () {
        CheckSpins();
	}

    public void CheckSpins()
    {

        if (SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2) > 0)
        {
            Glow.SetActive(true);
        }
        else if (SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0) > 0)
        {
            Glow.SetActive(true);
        }
        else
        {
            Glow.SetActive(false);
        }

    }
}
