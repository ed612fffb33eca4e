/*
 * Runs a paged flag shop where the player unlocks flags for currency and picks the one to show.
 * Start looks up the default flag, shows the saved current flag and loads the space-separated
 * unlock list from ZPlayerPrefs. It then fills the pages with national flags. SetNewFlags builds
 * the list for a category, always with the default flag added at the end, and works out the page
 * count. TurnPage then fills the fixed Icons slots with that page's slice. Purchase either spends
 * currency to unlock a flag or selects a flag that is already owned, saving the choice under
 * "CurrentFlag".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Analytics;
using System.Linq;
using WelbeVel.Utility;
using UnityEngine.UI;

public class FlagShop : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// IDs of owned flags; the saved string follows this set's enumeration order.
    /// </summary>
    HashSet<string> unlocked = new HashSet<string>();
    int currentPageIndex;
    int MaxPages;
    List<Database.Flag> flags;
    List<Database.Flag> CurrentFlags;
    Database.Flag defaultFlag;

    public Image CurrentFlagImage;
    public Image[] Icons;
    public Text TextPageCount;
    public UIButton NextButton;
    public UIButton PreviousButton;

    #endregion


    #region MonoBehaviour Functions

    /// <summary>
    /// The order matters: defaultFlag must be set before SetNewFlags appends it, unlocked must be
    /// loaded before TurnPage reads it, and CurrentFlags must exist before SetNewFlags clears it.
    /// </summary>
    void Start()
    {
        GetDefault();
        GetCurrentFlag();
        DeSerializeLocks();

        if (Icons == null)
        {
            Debug.LogWarning("Shit Dawg, your flag icon list is empty!");
        }

        CurrentFlags = new List<Database.Flag>();
        flags = Database.Instance.Flags;
        SetNewFlags(FlagCategory.National);
    }



    #endregion

    #region Functions

    void GetCurrentFlag()
    {
        //Try to get the current flag, and if sucessful, set UI element to image path
        string _CurrentFlag = ZPlayerPrefs.GetString("CurrentFlag", "Default");
        CurrentFlagImage.sprite = Database.Instance.GetFlag(_CurrentFlag).Icon;

        var flag = FindObjectOfType<Flag>();
        if(flag != null)
        {
            flag.SetFlag();
        }
    }

    void GetDefault()
    {
        // Yields null when no flag has the ID "Default", and throws if more than one does.
        defaultFlag = Database.Instance.Flags.SingleOrDefault(x => x.ID == "Default");
    }

    /// <summary>
    /// Splitting an empty string yields one empty element, so an empty first entry means nothing
    /// was saved yet. The set is then seeded with "Default" and written back at once.
    /// </summary>
    void DeSerializeLocks()
    {
        string[] unlock = ZPlayerPrefs.GetString("FlagUnlocks", string.Empty).Split(' ');

        if (!string.IsNullOrEmpty(unlock[0]))
        {
            for (int i = 0; i < unlock.Length; i++)
            {
                unlocked.Add(unlock[i]);
            }
        }
        else
        {
            unlocked.Add("Default");
            Serialize();
        }
    }

    /// <summary>
    /// Joins the IDs with a trailing space and then drops the last character, so {"Default","A"}
    /// becomes "Default A". This relies on the set being non-empty, which DeSerializeLocks ensures.
    /// </summary>
    void Serialize()
    {
        string saveString = string.Empty;

        foreach (var str in unlocked)
        {
            saveString += str + " ";
        }
        saveString = saveString.Remove(saveString.Length - 1);

        ZPlayerPrefs.SetString("FlagUnlocks", saveString);
    }

    /// <summary>
    /// Index is the slot on the current page, and the flag's position in the list is page times
    /// slots plus slot. For example, page 1 with 12 slots and slot 3 gives position 15. The price
    /// here is 20 hard currency.
    /// </summary>
    public void Purchase(int Index)
    {
        Debug.Log(Index);
        string _NewestFlagPurchase = CurrentFlags[currentPageIndex * Icons.Length + Index].ID;

        //If locked
        if (!unlocked.Contains(CurrentFlags[currentPageIndex * Icons.Length + Index].ID))
        {
            if (Account.Instance.PurchaseItem(20, CurrencyType.HardCurrency))
            {
                //  If currency is greater or equal to the tagged price, purchase and save
                Database.Flag flag = CurrentFlags[currentPageIndex * Icons.Length + Index];

                unlocked.Add(flag.ID);
                Serialize();

                // Redraws the current page so the bought slot switches from Purchase to Owned.
                TurnPage(0);

                ZPlayerPrefs.SetString("CurrentFlag", _NewestFlagPurchase);
                GetCurrentFlag();

                AnalyticsManager.CreateEvent("Flags", "Purchased " + _NewestFlagPurchase);
            }
        }
        else
        {
            ZPlayerPrefs.SetString("CurrentFlag", _NewestFlagPurchase);
            GetCurrentFlag();
        }
    }

    /// <summary>
    /// The last page shows only the remainder. For example, 26 flags with 12 slots give 3 pages and
    /// 26 % 12 = 2 slots on the last one. A remainder of 0, as with 24 flags, means a full page,
    /// and a list shorter than one page shows its own count.
    /// </summary>
    void TurnPage(int direction)
    {
        currentPageIndex = ValidatePageIndex(currentPageIndex + direction);

        int numPerPage = Icons.Length;
        int numActiveForThisPage = numPerPage;

        if (currentPageIndex == MaxPages - 1)
        {
            if (CurrentFlags.Count < numPerPage)
            {
                numActiveForThisPage = CurrentFlags.Count;
            }
            else
            {
                numActiveForThisPage = CurrentFlags.Count % numPerPage;

                if (numActiveForThisPage == 0)
                {
                    numActiveForThisPage = numPerPage;
                }
            }
        }

        // Check against weird issue with Editor having less than 12 flags for now
        int maxIteratableFlags = CurrentFlags.Count < Icons.Length ? CurrentFlags.Count : Icons.Length;

        for (int i = 0; i < Icons.Length; i++)
        {
            if (i < numActiveForThisPage && i < maxIteratableFlags)
            {
                bool unlock = unlocked.Contains(CurrentFlags[currentPageIndex * Icons.Length + i].ID);
                string path = CurrentFlags[currentPageIndex * Icons.Length + i].Path;

                Icons[i].sprite = UtilityFunctions.GetAsset<Sprite>(path, path);
                // Each icon's parent must have children named "Purchase" and "Owned"; the flag's
                // lock state shows exactly one of them.
                Icons[i].transform.parent.Find("Purchase").gameObject.SetActive(!unlock);
                Icons[i].transform.parent.Find("Owned").gameObject.SetActive(unlock);
            }

            // Slots beyond this page's count are hidden by turning off the icon's parent.
            Icons[i].transform.parent.gameObject.SetActive(i < numActiveForThisPage);
        }
        SetUIText();
        HandleButtons(currentPageIndex);
    }

    public void Next()
    {
        TurnPage(1);
    }

    public void Previous()
    {
        TurnPage(-1);
    }

    int ValidatePageIndex(int pageIndex)
    {
        if (pageIndex < 0)
            return 0;

        if (pageIndex > MaxPages - 1)
            return MaxPages - 1;

        return pageIndex;
    }

    void SetUIText()
    {
        if (TextPageCount != null)
        {
            TextPageCount.text = (currentPageIndex + 1).ToString() + " / " + MaxPages.ToString();
        }
    }

    public void ShowSpecial()
    {
        SetNewFlags(FlagCategory.Special);
    }

    public void ShowNational()
    {
        SetNewFlags(FlagCategory.National);
    }

    /// <summary>
    /// Page count rounds up: 13 flags, counting the added default, over 12 slots give 2 pages. The
    /// view always restarts on the first page.
    /// </summary>
    void SetNewFlags(FlagCategory cat)
    {
        CurrentFlags.Clear();
        CurrentFlags = flags.Where(x => x.FlagCat == cat).ToList();
        CurrentFlags.Add(defaultFlag);
        MaxPages = Mathf.CeilToInt((float)CurrentFlags.Count / (float)Icons.Length);
        currentPageIndex = 0;
        TurnPage(0);
    }

    /// <summary>
    /// Both buttons are disabled when there is only one page.
    /// </summary>
    void HandleButtons(int pageIndex)
    {
        NextButton.Interactable = MaxPages > 1 && pageIndex < MaxPages - 1;
        PreviousButton.Interactable = MaxPages > 1 && pageIndex > 0;
    }

    #endregion
}
