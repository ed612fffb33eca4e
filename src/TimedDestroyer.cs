/*
 * Destroys its GameObject once accumulated frame time exceeds Deadline seconds, five by default.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour {
    float counter;
    public float Deadline = 5;

    void Update() {
        counter += Time.deltaTime;
        if (counter > Deadline)
            Destroy(gameObject);
    }
}
