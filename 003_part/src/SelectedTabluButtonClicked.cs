/*
 * Table-selection button handler: on start it makes startGame the click listener, and startGame,
 * when the player's coins cover the fee, writes this table's number and fee into GameManager, and
 * otherwise opens GameManager's dialog.
 */
using UnityEngine;

public class SelectedTabluButtonClicked : MonoBehaviour

{

    public int tableNumber = 0;
    public int fee = 0;

    void Start()
    {
        Debug.Log("start");
        // Runtime listeners are cleared before adding, so startGame is the only listener this
        // script attaches even if Start runs on a button that already had code-added listeners.
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(startGame);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void startGame()
    {

        Debug.Log("Fee: " + fee + "  Coins: " + GameManager.Instance.coinsCount);

        if (GameManager.Instance.coinsCount >= fee)
        {
            if (GameManager.Instance.inviteFriendActivated)
            {

                GameManager.Instance.tableNumber = tableNumber;
                GameManager.Instance.payoutCoins = fee;

            }
            else
            {

                    GameManager.Instance.tableNumber = tableNumber;
                    GameManager.Instance.payoutCoins = fee;
       


            }
        }
        else
        {
            GameManager.Instance.dialog.SetActive(true);
        }

    }



}
