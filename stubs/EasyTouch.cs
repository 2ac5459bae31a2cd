// Stand-in for the EasyTouch plug-in: its events and joystick, raised from the player's input by the host.
using UnityEngine;

public class Gesture {
    public GameObject pickObject;
}

public class EasyTouch {
    public delegate void TouchStartHandler(Gesture gesture);
    public static event TouchStartHandler On_TouchStart;

    // A finger touched the screen over pickObject (null: over nothing).
    public static void TouchStart(GameObject pickObject) {
        if (On_TouchStart != null)
            On_TouchStart(new Gesture { pickObject = pickObject });
    }
}

public class EasyButton : MonoBehaviour {
    public delegate void ButtonUpHandler(string buttonName);
    public static event ButtonUpHandler On_ButtonUp;

    // The player released the button buttonName.
    public static void ButtonUp(string buttonName) {
        if (On_ButtonUp != null)
            On_ButtonUp(buttonName);
    }
}

public class EasyJoystick : MonoBehaviour {
    public bool visible = true;
    public Vector2 JoystickAxis;

    public void On_Manual(Vector2 movement) {
        JoystickAxis = movement;
    }
}
