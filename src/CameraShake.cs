using DG.Tweening;
using UnityEngine;

/// <summary>
/// Script used for shaking camera while shooting.
/// </summary>
public class CameraShake : MonoBehaviour {
    public bool UseShake = true;
    public float Duration = 0.5f;
    public float Intensity = 5f;
    public int Vibrato = 20;
    public float Randomness = 40f;

    private float prevIntensity;
    private Tween shake;

    /// <summary>
    /// Used to register events.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnGunsFired += EventManager_OnGunsFired;
    }

    /// <summary>
    /// Used to unregister events.
    /// </summary>
    void OnDisable()
    {
        EventManager.OnGunsFired -= EventManager_OnGunsFired;
    }

    /// <summary>
    /// Handles camera shake while shooting.
    /// </summary>
    /// <param name="intensity">shake intensity</param>
    private void EventManager_OnGunsFired(float intensity)
    {
        if (!UseShake)
        {
            return;
        }

        // Once any shake has started, half the previous intensity carries into the new one, so
        // rapid fire builds up: repeated 1s give 1.5, 1.75, and so on towards 2.
        if (shake != null)
        {
            intensity += prevIntensity / 2f;
            shake.Kill();
            // The shake offsets the local position, so the camera is reset to zero before starting
            // a new shake.
            transform.localPosition = Vector3.zero;
        }
        // The amplitude is intensity times Intensity, for example 1.5 * 5 = 7.5. Snapping is off
        // and the shake fades out.
        shake = transform.DOShakePosition(Duration, intensity * Intensity, Vibrato, Randomness, false, true);
        prevIntensity = intensity;
    }
}
