/*
 * A single static bool, isCanPlaySound, true until some script sets it.
 */
using UnityEngine;

public class CanSound : MonoBehaviour {
    public static bool isCanPlaySound = true;
}
