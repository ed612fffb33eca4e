/*
 * Keeps the latest faction index sent through EventManager while the component is enabled.
 */
using UnityEngine;

public class UnlockedItemCheck : MonoBehaviour
{
  private int faction;

  private void OnEnable()
  {
    EventManager.OnFactionChanged += OnFactionChanged;
  }

  private void OnDisable()
  {
    EventManager.OnFactionChanged -= OnFactionChanged;
  }

  private void OnFactionChanged(int item)
  {
    faction = item;
  }

}
