using UnityEngine;

public class GuiLayer : MonoBehaviour
{
	/// <summary>
	/// The matrix lets all rects be given in 1024x768 units, stretched to the actual screen.
	/// </summary>
	void OnGUI () 
	{
		// Make a background box
		GUI.matrix=Matrix4x4.Scale(new Vector3(Screen.width/1024f,Screen.height/768f,1));
		GUI.Box(new Rect(0,-4f,1024f,30), string.Empty);
		GUILayout.Label("Multi layers/camera example and reserved area");  
		
		if(GUI.Button(new Rect(412,700f,200,50), "Main menu"))
		{
			// Go back to start menu
			Application.LoadLevel("StartMenu");
		}
	}
}
