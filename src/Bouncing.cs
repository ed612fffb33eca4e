/*
 * Pulses the object's size: each Bounce adds to its local scale, and every frame Update eases the
 * scale back toward the one recorded in Awake.
 */
using UnityEngine;

public class Bouncing : MonoBehaviour
{
    [SerializeField] private float maxBounce;
    [SerializeField] private float rescaleSpeed;

    private Vector3 _savedScale;
    public bool tmpbool;
    private void Awake()
    {
        _savedScale = transform.localScale;
    }

    private void Update()
    {
        if (transform.localScale != _savedScale)
        { 
            transform.localScale = Vector3.Lerp(transform.localScale, _savedScale, rescaleSpeed * Time.deltaTime);
        }

        if (tmpbool)
        {
            Bounce();
            tmpbool = false;
        }
    }

    public void Bounce()
    {
        // Adds 0.05 on each axis, so a scale of 1 jumps to 1.05 and then shrinks back; calls made
        // before it settles add up.
        transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
    }
}
