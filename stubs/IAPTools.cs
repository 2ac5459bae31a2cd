// Stand-in for the billing SDK's bridge, which can't be had: no purchase is made, every purchase answers unpaid.
using UnityEngine;

public class IAPTools : MonoBehaviour {
    public static int quDaoID = 0;

    public void buyItem(int index) {
        print("billing: item " + index + " not paid");
        ConnectMenu.isNowGetResponse = true;
        ConnectMenu.isBuyCoinSuccess = false;
        ConnectMenu.isWaitingForReply = false;
    }
}
