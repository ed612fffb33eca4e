/*
 * Passes a UI button press to EventManager as fire input.
 */
using UnityEngine;
using UnityEngine.Events;

public class TempFireButtonFix : MonoBehaviour
{
  public void OnFireButton()
  {
    EventManager.FireInput();
  }
}
