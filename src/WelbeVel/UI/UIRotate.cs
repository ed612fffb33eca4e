/*
 * Spins target every frame by speed, in degrees per frame in local space, using this object's own
 * transform when target is unset.
 */
using UnityEngine;

namespace WelbeVel.UI
{
    public class UIRotate : MonoBehaviour
    {
        public Transform target;
        public Vector3 speed;

        private void Awake()
        {
            if(target == null)
            {
                target = transform;
            }
        }

        private void Update()
        {
            if(target != null)
            {
                target.Rotate(speed);
            }
        }
    }
}
