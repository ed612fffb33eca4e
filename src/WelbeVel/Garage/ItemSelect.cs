using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.UI;
using Object = UnityEngine.Object;
using Purchasing = UnityEngine.Purchasing;

namespace WelbeVel.Garage
{
  //Responsible for showing items on the table aswell as a next and previous button for items
  public class ItemSelect<T> : MonoBehaviour where T : MonoBehaviour
  {
    /// <summary>
    /// Key in the shared registry. Only the first instance to wake with a given ID is stored, and
    /// destroying any instance with that ID removes the entry.
    /// </summary>
    public string ID;

    //Current item index
    protected int _currentItemIndex;

    //Event for showing a new item
    public Action OnItemChanged;


    [Header("Item Select Buttons")]
    public bool clampItemSelect;

    //Button for showing the next item
    public UIButton NextButton;

    //Button for showing the Previous item
    public UIButton PreviousButton;

    //Parent for the spawned items
    public Transform ItemParent;

    /// <summary>
    /// Static fields are separate for each closed generic type, so each T has its own registry.
    /// </summary>
    private static Dictionary<string, ItemSelect<T>> _instances =
      new Dictionary<string, ItemSelect<T>>();


    [Header("Camera")]
    public CameraTouchPanel CameraTouchPanel;

    public bool CanRotateItem = true;

    /// <summary>
    /// Returns null while Items is empty or not yet spawned.
    /// </summary>
    public virtual T CurrentItem
    {
      get
      {
        if (Items != null && Items.Count > 0)
        {
          return Items[CurrentItemIndex];
        }

        return null;
      }
    }

    public List<T> Items { get; protected set; }

    public virtual int CurrentItemIndex
    {
      get { return _currentItemIndex; }
      set
      {
        // Items must already be spawned. The setter also shows the item, so visibility always
        // follows the index.
        _currentItemIndex = Mathf.Clamp(value, 0, Items.Count - 1);
        ShowItem(_currentItemIndex);
      }
    }

    /// <summary>
    /// Expects every item to be a GaragePlayer. Falls back to the first item when no item holds
    /// this ship.
    /// </summary>
    public void setInspectShip(PlayerShipData ship)
    {
      for (int i = 0; i < Items.Count; i++)
      {
        GaragePlayer player = Items[i] as GaragePlayer;
        if (ship == player.PlayerShipData)
        {
          CurrentItemIndex = i;
          return;
        }
      }

      //saveguard
      CurrentItemIndex = 0;
    }

    /// <summary>
    /// Registers in Awake, so GetInstance works before Start has spawned the items.
    /// </summary>
    protected virtual void Awake()
    {
      //cache in a dictionary, so it can be referenced by string, prevents scene based reference
      if (_instances != null && !_instances.ContainsKey(ID))
      {
        _instances.Add(ID, this);
      }
    }

    /// <summary>
    /// Items stays null until this runs, so anything that touches Items earlier would throw.
    /// </summary>
    protected virtual void Start()
    {
      //Spawn all items in a list
      Items = SpawnShopItems();

      //Shows item based on currentItemIndex
      ShowItem(CurrentItemIndex);
    }

    protected virtual void OnDestroy()
    {
      //Remove from dictionary, prevents wrong references
      if (_instances != null)
      {
        _instances.Remove(ID);
      }
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so enabling again does not stack
    /// handlers.
    /// </summary>
    protected virtual void OnEnable()
    {
      //Add next item event if button exists
      if (NextButton != null)
      {
        NextButton.onClick.AddListener(ShowNextItem);
      }

      //Add previous item event if button exists
      if (PreviousButton != null)
      {
        PreviousButton.onClick.AddListener(ShowPreviousItem);
      }
    }

    protected virtual void OnDisable()
    {
      //remove next item event if button exists
      if (NextButton != null)
      {
        NextButton.onClick.RemoveListener(ShowNextItem);
      }

      //remove previous item event if button exists
      if (PreviousButton != null)
      {
        PreviousButton.onClick.RemoveListener(ShowPreviousItem);
      }
    }

    protected virtual void Update()
    {
      UpdateRotateItem();
    }

    protected virtual void UpdateRotateItem()
    {
      // Overwrites the current item's rotation every frame while the touch panel is set.
      if (CameraTouchPanel != null && CurrentItem != null && CanRotateItem)
      {
        CurrentItem.transform.localRotation = CameraTouchPanel.GetRotation();
      }
    }

    //Spawn all items into the world
    protected virtual List<T> SpawnShopItems()
    {
      return new List<T>();
    }

    //Checks if items are owned by the account
    protected virtual bool ItemOwned(int index)
    {
      return true;
    }

    //Shows item of item index
    protected virtual void ShowItem(int index)
    {
      //Disable all items
      for (int i = 0; i < Items.Count; i++)
      {
        // Only the item at index is active. An index outside the list hides every item.
        Items[i].gameObject.SetActive(index == i);
      }

      //Callback onItemChange
      if (OnItemChanged != null)
      {
        OnItemChanged();
      }
    }

    //Show next item in the item list
    public void ShowNextItem()
    {
      // Clamp mode stops at the ends. Because the index setter already shows the item,
      // OnItemChanged fires twice per step.
      if (clampItemSelect)
      {
        if(CurrentItemIndex + 1 < Items.Count)
        {
          CurrentItemIndex += 1;
          ShowItem(CurrentItemIndex);
        }
      }
      else
      {
        // Wraps around. With 3 items, next from 2 gives Repeat(3, 3) = 0.
        CurrentItemIndex = (int)Mathf.Repeat(CurrentItemIndex + 1, Items.Count);
        ShowItem(CurrentItemIndex);
      }

    }

    //Show previous item in the item list
    public void ShowPreviousItem()
    {
      if (clampItemSelect)
      {
        if (CurrentItemIndex - 1 >= 0)
        {
          CurrentItemIndex -= 1;
          ShowItem(CurrentItemIndex);
        }
      }
      else
      {
        // Previous from 0 with 3 items gives Repeat(-1, 3) = 2.
        CurrentItemIndex = (int)Mathf.Repeat(CurrentItemIndex - 1, Items.Count);
        ShowItem(CurrentItemIndex);
      }
    }

    /// <summary>
    /// Returns null when no live instance is registered under id.
    /// </summary>
    public static ItemSelect<T> GetInstance(string id)
    {
      if (_instances != null && _instances.ContainsKey(id))
      {
        return _instances[id];
      }

      return null;
    }
  }
}
