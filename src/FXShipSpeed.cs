/*
 * Turns a particle effect on and off according to the speed of the Ship it is placed under, for
 * non-enemy ships only.
 */
using UnityEngine;
using WelbeVel;

public class FXShipSpeed : MonoBehaviour
{
    public float Treshold = 20;
    Ship ship = null;
    ParticleSystem ps;

    void Awake()
    {
        ship = GetComponentInParent<Ship>();

        // Enemy ships and objects with no Ship parent deactivate this object, so Update never runs
        // for them.
        if (ship is Enemy || ship == null)
        {
            gameObject.SetActive(false);
        }
        ps = GetComponentInParent<ParticleSystem>();
    }

    void Update()
    {
        if ( ship != null 
            && ps != null)
        {
            // Exact equality with Treshold matches neither branch; for example, with Treshold 20 a
            // speed of 20 leaves the effect playing or stopped as it was.
            if (ship.CurrentSpeed > Treshold && !ps.isPlaying)
            {
                ps.Play();
            }
            else if (ship.CurrentSpeed < Treshold && ps.isPlaying)
            {
                ps.Stop();
            }
        }
    }
}
