using System;
using UnityEngine;

public class Monster : MonoBehaviour
{
	// Reference to enemy prefab
	public GameObject enemy;
	
	// Register the events
	private void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
	}
	
	// Unregister the events
	private void OnDisable()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
	}
	
	// Call when a finger touch the screen
	private void On_TouchStart(Gesture gesture)
	{
		// Touches that pick nothing are ignored; any picked object is destroyed, monster or not.
		if(gesture.pickObject != null)
		{
			// Destroy the target
			Destroy(gesture.pickObject);
			
			// Create a nex monster
			CreateMonster();
		}
	}
	
	// Create a new monster, positonned within the top screen border
	private void CreateMonster()
	{
		// Without a prefab, the touched object is destroyed and nothing replaces it.
		if(enemy != null)
		{
			// Spawns at a random x along the top screen edge, at twice the near clip distance so
			// it stays in view.
			Instantiate(enemy, Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range(0, Screen.width),Screen.height, Camera.main.nearClipPlane*2)), Quaternion.identity);
		}
	}
}
