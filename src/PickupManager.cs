/*
 * Randomly spawns a pickup prefab at positions reported through OnDropPickup. It first rolls
 * whether anything drops, then SelectPickup picks the type, and the Database singleton supplies
 * the matching prefab.
 */
using UnityEngine;

public class PickupManager : MonoBehaviour 
{

    PickupType pickup;
    private int getPickup;

    void OnEnable()
    {
        EventManager.OnDropPickup += EventManager_OnDropPickup;
    }

    void OnDisable()
    {
        EventManager.OnDropPickup -= EventManager_OnDropPickup;
    }

    private void EventManager_OnDropPickup(Vector3 position)
    {

        // The integer Random.Range excludes its maximum, so this gives 0 to 99, and the check
        // below passes for 24 of those 100 values.
        int randChance = Random.Range(0, 100); //what is the chance they will get a pickup

        if(randChance <= 23)
        {
            SelectPickup();
            Debug.Log("pickup is: " + pickup);
            // The type is cast to an int here and then cast back to a PickupType for the database
            // lookup.
            getPickup = (int)pickup;

            var data = WelbeVel.Singleton<Database>.Instance.GetPickup((PickupType)getPickup);

            GameObject pic = Instantiate(data.Prefab);
            pic.transform.position = position;
            Pickup pick = pic.GetComponent<Pickup>();
        }
        
        
       
     }


    void SelectPickup()
    {
        // The result runs from 1 to 22, since the maximum is excluded. Repair, Airstrike, Torpedo
        // and Gold each get 3 of those 22 values, and Cash gets the remaining 10, from 13 to 22.
        int number = Random.Range(1, 23);

        if(number <= 3 )
        {
           pickup = PickupType.Repair;
        }
        else if( number <= 6 )
        {
           pickup = PickupType.Airstrike;
        }
        else if(number <= 9)
        {
            pickup = PickupType.Torpedo;
        }
        else if(number <= 12 )
        {
            pickup = PickupType.Gold;
        }
        else if( number <= 23 )
        {
          pickup = PickupType.Cash;
        }
    }
}
