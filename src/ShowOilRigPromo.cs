/*
 * Opens a promo menu at startup once a level has been completed, until CheckItOut records that it
 * was seen.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;
public class ShowOilRigPromo : MonoBehaviour
{
  [MenuName]
  public string MenuId;
  public float DelayedCall;

  void Start()
  {
    bool completedLevel = SecurePlayerPrefs.GetInt("completedLevel", 1) != 1;
    if(completedLevel && PlayerPrefs.GetInt("OilRigPopUp", 0) == 0)
    {
      if (DelayedCall != 0)
      {
        // The delay ignores time scale, so the menu still opens while the game is paused.
        DOVirtual.DelayedCall(DelayedCall, () =>
        {
          MenuManager.Instance.OpenMenu(MenuId);
        }, true).SetUpdate(true);
      }
      else
      {
        MenuManager.Instance.OpenMenu(MenuId);
      }
    }
  }

  public void CheckItOut()
  {
    PlayerPrefs.SetInt("OilRigPopUp", 1);
  }
}
