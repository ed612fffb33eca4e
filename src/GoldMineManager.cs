/*
 * Switches between two tab panels: the mine button shows the mine tab and hides the reward tab,
 * and the reward button does the reverse. Awake wires both listeners and opens on the mine tab.
 */
using UnityEngine;
using WelbeVel.UI;

public class GoldMineManager : MonoBehaviour {

    [Header("Buttons")]
    [SerializeField]
    private UIButton btMine;
    [SerializeField]
    private UIButton btReward;

    [Header("Objects")]
    [SerializeField]
    private GameObject tabMine;
    [SerializeField]
    private GameObject tabReward;

    private void Awake()
    {
        btMine.onClick.AddListener(onClickBtMine);
        btReward.onClick.AddListener(onClickBtReward);
        setGameobjectState(tabMine, true);
        setGameobjectState(tabReward, false);
    }

    private void onClickBtMine()
    {
        setGameobjectState(tabMine, true);
        setGameobjectState(tabReward, false);
    }

    private void onClickBtReward()
    {
        setGameobjectState(tabMine, false);
        setGameobjectState(tabReward, true);
    }

    private void setGameobjectState(GameObject obj, bool state)
    {
        // A tab left unassigned in the Inspector is skipped, so the other tab still toggles.
        if (obj != null)
            obj.SetActive(state);
    }



}
