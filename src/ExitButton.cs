using UnityEngine;

public class ExitButton : MonoBehaviour
{
	// Register buttons events
	private void OnEnable()
	{
		// The handler ignores buttonName, so releasing any EasyButton loads StartMenu.
		EasyButton.On_ButtonUp += On_ButtonUp;
	}
	
	void OnDisable()
	{
		EasyButton.On_ButtonUp -= On_ButtonUp;
	}
	
	void OnDestroy()
	{
		// Don't forget this line, if not, a call to On_ButtonUp function is done if another button is pressed
		EasyButton.On_ButtonUp -= On_ButtonUp;
	}
	
	// Joystick and button events
	private void On_ButtonUp(string buttonName)
	{
		// Go back to start menu
		Application.LoadLevel("StartMenu");
	}
}
