using UnityEngine;

public class ManualControl : MonoBehaviour
{
	// Reference to the joystick we are going to use
	public EasyJoystick Joystick;
	
	void Update()
	{
		// Manual controls example : consumes inputs of Joystick or arrow keys (for demonstration purpose)
		if(Application.platform==RuntimePlatform.WindowsPlayer)
		{
			// Only in the Windows player do axis inputs from -1 to 1 drive the hidden joystick
			// manually.
			if(Joystick != null)
			{
				// Only needed to ensure joystick is hidden
				Joystick.visible = false;
				
				// Move the cube with horizontal and vertical inputs
				Joystick.On_Manual(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")));
			}
		}
	}
}
