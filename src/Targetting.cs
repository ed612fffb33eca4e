using System;
using UnityEngine;

/// <summary>
/// The battle camera's aim: the live enemy in range nearest the centre of the view becomes the
/// target once it is within AimRadius of it (in viewport units) and stays so until another is aimed
/// at or it goes. Each change is announced with EventManager.TargetChanged; requests get the target.
/// </summary>
public class Targetting : MonoBehaviour
{
    public CameraZoom.ZoomType zoomType;
    public float Range = 1500f;
    public float AimRadius = 0.2f;

    private Transform target;

    void OnEnable()
    {
        EventManager.OnRequestTarget += EventManager_OnRequestTarget;
    }

    void OnDisable()
    {
        EventManager.OnRequestTarget -= EventManager_OnRequestTarget;
    }

    private void EventManager_OnRequestTarget(Action<Transform> callback)
    {
        if (target != null)
        {
            callback(target);
        }
    }

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }

        Transform aimed = target != null && IsAlive(target) ? target : null;
        float best = AimRadius;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Vector3 p = cam.WorldToViewportPoint(enemy.transform.position);
            float offCentre = new Vector2(p.x - 0.5f, p.y - 0.5f).magnitude;
            if (p.z > 0f && p.z < Range && offCentre < best && IsAlive(enemy.transform))
            {
                aimed = enemy.transform;
                best = offCentre;
            }
        }

        if (aimed != target)
        {
            target = aimed;
            EventManager.TargetChanged(target);
        }
    }

    private static bool IsAlive(Transform ship)
    {
        Health health = ship.GetComponent<Health>();
        return ship.gameObject.activeInHierarchy && ship.tag == "Enemy" && health != null && health.IsAlive();
    }
}
