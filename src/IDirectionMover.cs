/*
 * Something moved along a direction at a speed, under a gravity vector.
 */
using UnityEngine;

public interface IDirectionMover
{
    Vector3 Direction { get; set; }
    Vector3 Gravity { get; set; }
    float Speed { get; set; }
}
