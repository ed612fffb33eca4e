/*
 * Keeps this object under the player on the water plane by copying the target's position with y
 * set to 0 every frame.
 */
using UnityEngine;

public class WaterFallowSmooth : MonoBehaviour
{
  public Transform Target;
  public float SmoothTime;
  private Vector3 velocity = Vector3.zero;

  void OnEnable()
  {
    EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
  }

  void OnDisable()
  {
    EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
  }

  private void EventManager_OnRegisterPlayer(Transform item)
  {
    // A registered player becomes the target and the object snaps under it at once.
    Target = item;
    Vector3 targetPos = item.position;
    targetPos.y = 0;
    transform.position = targetPos;
  }

  void Start()
  {
    if (Target != null)
    {
      transform.position = Target.position;
    }
  }

  void Update()
  {
    if (Target != null)
    {
      Vector3 targetPos = Target.position;
      targetPos.y = 0;
      transform.position = targetPos;
    }
  }


}
