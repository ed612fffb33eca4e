/*
 * Each physics step moves the object by Direction plus a constant downward Gravity set in Start.
 */
using UnityEngine;

public class MoveInDirection : MonoBehaviour, IDirectionMover {

    #region IDirectionMover implementation
    public Vector3 Direction { get; set; }
    public Vector3 Gravity { get; set; }
    public float Speed { get; set; }

    #endregion

    void Start() {
        Gravity = new Vector3(0f, -50f, 0);
    }

    void FixedUpdate() {
        // With a 0.02 second step, Direction keeps 98.04% of itself per step.
        Direction -= Direction * 0.98f * Time.deltaTime;
        transform.position += (Direction + Gravity) * Time.deltaTime;
    }
}
