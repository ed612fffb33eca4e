/*
 * Orbits the camera around Target using the touch panel's rotation, at a distance that is tweened
 * whenever a new CameraSetting is applied.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class CameraSetting
{
  public float Offset;
  public float DurationOffset;
  public Ease Ease;
  public Vector3 RotationOffset;
  public Vector3 PositionOffset;
}

public class ShopCamera : MonoBehaviour
{
  public GameObject Target;
  public CameraTouchPanel TouchPanel;
  public CameraSetting CurrentCameraSettings;
  [Header("Debug")]
  public float currentOffset;

  protected Tweener _tweenOffset;

  public void SetCameraSettings(CameraSetting cameraSetting)
  {
    CurrentCameraSettings = cameraSetting;

    if (_tweenOffset != null)
    {
      // Killing the old tween stops it from writing currentOffset while the new one runs.
      _tweenOffset.Kill();
    }
    _tweenOffset = DOVirtual.Float(currentOffset, cameraSetting.Offset, cameraSetting.DurationOffset, a => { currentOffset = a; })
      .SetEase(cameraSetting.Ease);
  }

  void LateUpdate()
  {
    if(Target != null && TouchPanel != null && CurrentCameraSettings != null)
    { 
      var rot = TouchPanel.GetRotation() * Quaternion.Euler(CurrentCameraSettings.RotationOffset);
      // The camera sits currentOffset units behind the target along its view direction, shifted by
      // PositionOffset: with an identity rotation and an offset of 5 it is at target + (0, 0, -5).
      transform.position = CurrentCameraSettings.PositionOffset + Target.transform.position + (rot * Vector3.back) * (currentOffset);
      transform.rotation = rot ;
    }
  }
}
