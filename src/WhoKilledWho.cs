/*
 * Only a static integer, playerMoney, zero until a script sets it.
 */
using UnityEngine;

public class WhoKilledWho : MonoBehaviour {
    public static int playerMoney;
}
