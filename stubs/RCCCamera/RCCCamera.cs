// Stand-in for the car-controller camera base (RCCCamera): follows playerCar (or a pivot) at distance and height behind, turned by yaw and pitch, and sets the Camera's field of view.
using UnityEngine;

public class RCCCamera : MonoBehaviour
{
    public Transform playerCar;
    public Rigidbody playerRigid;
    public float distance = 6f;
    public float height = 2f;
    public float minimumFOV = 60f;
    public float FieldOfView = 60f;
    public float ZoomDistance;
    public bool ShakeZoomAim;
    [HideInInspector] public float yaw;
    [HideInInspector] public Vector3 CurrentMovementRotation;

    Transform pivot;
    Camera cam;

    protected virtual void OnEnable()
    {
        cam = GetComponentInChildren<Camera>();
    }

    protected virtual void OnDisable()
    {
        cam = null;
    }

    protected virtual void Start()
    {
        Follow();
    }

    protected virtual void Update()
    {
        if (cam != null) cam.fieldOfView = FieldOfView;
    }

    protected virtual void LateUpdate()
    {
        Follow();
    }

    public void SetPivotPoint(Transform newPivot)
    {
        pivot = newPivot;
    }

    public void ResetPivotPoint()
    {
        pivot = null;
    }

    // A zoom distance above zero stands in for the follow distance.
    void Follow()
    {
        Transform target = pivot != null ? pivot : playerCar;
        if (target == null) return;
        Quaternion turn = Quaternion.Euler(CurrentMovementRotation.x, yaw, 0f);
        float d = ZoomDistance > 0f ? ZoomDistance : distance;
        transform.rotation = turn;
        transform.position = target.position + Vector3.up * height - turn * Vector3.forward * d;
    }
}
