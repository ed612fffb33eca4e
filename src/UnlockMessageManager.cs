/*
 * Decides when to offer the player a ship they can now afford and sends them to it in the garage.
 * On Start, load briefly spawns each shop ship of the current faction or of All to read its data.
 * It keeps every one in garageIndexList, whose positions become the garage item index, and keeps
 * the locked ones in garageList. Until a message has been handled, Update checks soft then hard
 * currency each frame. A match sets currentIndex and calls acivateMessage, which opens the popup
 * only every WAIT_PER_SHOW-th time, using a counter in PlayerPrefs. Accepting outside the menu
 * stores the index and loads the GUI scene, where Start in menu mode reads it back.
 */
using UnityEngine;
using System.Collections;
using WelbeVel;
using WelbeVel.Garage;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class UnlockMessageManager : MonoBehaviour
{
    private const int WAIT_PER_SHOW = 3;

    [Header("Main")]
    [SerializeField]
    private GameObject shopItem;
    [SerializeField]
    private UnlockMessageLayout messageTab;

    [Header("Menu Options")]
    [SerializeField]
    private bool inMenu;
    [SerializeField]
    private GarageMenu garageMenu;

    [Header("Options")]
    [SerializeField]
    private bool useSoftCurreny;
    [SerializeField]
    private bool useHardCurreny;

    /// <summary>
    /// Once this is set, Update stops checking; it is set after the popup decision whether or not
    /// the popup opened, and on Start when a pending unlock is shown.
    /// </summary>
    private bool showedMessage; // shown one time

    private List<PlayerShipData> garageList;
    private List<PlayerShipData> garageIndexList;
    private int currentIndex;

    private void Start()
    {
        currentIndex = 0;
        showedMessage = false;
        garageList = new List<PlayerShipData>();
        garageIndexList = new List<PlayerShipData>();
        
        load();

        if (inMenu)
        {
            // OnGoToUnlockedTank writes 1 here before loading the GUI scene; clearing it first
            // means the jump happens only once.
            if(PlayerPrefs.GetInt("NEWUNLOCK_HASTOSHOW") == 1)
            {
                PlayerPrefs.SetInt("NEWUNLOCK_HASTOSHOW", 0);
                showedMessage = true;
                var index = PlayerPrefs.GetInt("NEWUNLOCK_INDEXTOSHOW");

                StartCoroutine(showUnlockedTank(index, 0));
            }
        }
    }
    
    private void Update()
    {
        if (!showedMessage)
        {
            if (useSoftCurreny)
            {
                checkSoftCurreny();
            }

            // Stops before the hard-currency check once the soft check has already handled a
            // message this frame.
            if (showedMessage)
            {
                return; // now it has shown the message
            }

            if (useHardCurreny)
            {
                checkHardCurrency();
            }
        }
    }

    private void load()
    {
        var index = Account.Instance.CurrentFactionIndex;
        // Index 0 is the allies and 1 the axis, as in the garage.
        FactionType faction = index == 0 ? FactionType.Allies : FactionType.Axis;

        foreach (var ship in Database.Instance.Ships)
        {
            if(!ship.ShopItem)
            {
                continue;
            }
            if(ship.FactionType != faction && ship.FactionType != FactionType.All)
            {
                continue;
            }

            var obj = Instantiate(shopItem, transform);
            obj.name = ship.ID;
            var player = obj.GetComponent<GaragePlayer>();
            player.SpawnShip(ship.ID);

            var playerShipData = player.PlayerShipData;
            var shipStats = player.ShipStats;

            // Only ships that are not yet unlocked and are not tied to daily rewards or in-app
            // purchase become candidates, but every shop ship gets a position in garageIndexList.
            if(!shipStats.Unlocked && !playerShipData.DailyRewards && !playerShipData.IAPOnly)
            {
                garageList.Add(playerShipData);
            }

            garageIndexList.Add(playerShipData);

            // The instance exists only so its data can be read.
            Destroy(obj);
        }
    }

    private void checkSoftCurreny()
    {
        var tempList = new List<PlayerShipData>();
        var currency = Account.Instance.SoftCurrency;
        for (int i = 0; i < garageList.Count; i++)
        {
            if (currency >= garageList[i].SoftCurrency)
            {
                tempList.Add(garageList[i]);
            }
        }

        PlayerShipData search = null;
        for (int i = 0; i < tempList.Count; i++)
        {
            var ship = tempList[i];
            // Keeps the most expensive affordable ship. Example: with 500 currency and ships
            // costing 200, 450 and 600, it picks the one costing 450.
            if(search == null || search.SoftCurrency < ship.SoftCurrency)
            {
                search = ship;
            }
        }

        if(search != null)
        {
            setCurrentIndex(search);
            acivateMessage();
        }
    }

    private void checkHardCurrency()
    {
        var tempList = new List<PlayerShipData>();
        var currency = Account.Instance.HardCurrency;
        for (int i = 0; i < garageList.Count; i++)
        {
            if (currency >= garageList[i].HardCurrency)
            {
                tempList.Add(garageList[i]);
            }
        }

        PlayerShipData search = null;
        for (int i = 0; i < tempList.Count; i++)
        {
            var ship = tempList[i];
            if (search == null || search.HardCurrency < ship.HardCurrency)
            {
                search = ship;
            }
        }

        if (search != null)
        {
            setCurrentIndex(search);
            acivateMessage();
        }
    }

    private void acivateMessage()
    {
        // Example: with WAIT_PER_SHOW at 3, stored counts of 0 and 1 become 1 and 2 and skip the
        // popup; the next call makes 3, resets the count to 0 and opens the popup.
        var timeNotShownFor = PlayerPrefs.GetInt("NEWUNLOCK_TIMENOTSHOWEN") + 1;
        if(timeNotShownFor >= WAIT_PER_SHOW)
        {
            PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", 0);
            showedMessage = true;
            messageTab.open(OnGoToUnlockedTank);
        }
        else
        {
            PlayerPrefs.SetInt("NEWUNLOCK_TIMENOTSHOWEN", timeNotShownFor);
            showedMessage = true;
        }
      
    }

    private void setCurrentIndex(PlayerShipData search)
    {
        int size = garageIndexList.Count;
        for (int i = 0; i < size; i++)
        {
            var data = garageIndexList[i];
            if(data == search)
            {
                currentIndex = i;
                return; // setted the index
            }
        }
    }

    private void OnGoToUnlockedTank()
    {
        if (inMenu && garageMenu != null)
        {
            garageMenu.CurrentItemIndex = currentIndex;
        }
        else
        {
            messageTab.gameObject.SetActive(true);
            PlayerPrefs.SetInt("NEWUNLOCK_HASTOSHOW", 1);
            PlayerPrefs.SetInt("NEWUNLOCK_INDEXTOSHOW", currentIndex);
            SceneManager.LoadScene("GUI");
        }
    }

    private IEnumerator showUnlockedTank(int index, float wait)
    {
        // Sets the garage index at the end of the current frame rather than right away in Start.
        yield return new WaitForEndOfFrame();
        garageMenu.CurrentItemIndex = index;
    }
}
