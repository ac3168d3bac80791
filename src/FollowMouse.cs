using UnityEngine;

/// <summary>
/// Reads the mouse each frame; the object's own z is kept so its depth and draw order never change.
/// </summary>
public class FollowMouse : MonoBehaviour {
	
	//--This should be on whatever object is to follow the mouse
	
	//--We find out what the mouse coordinates are inside the game world
	//--and set the position of this object to those
	void Update () {
		
		//--get the mouse position
		var mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		//--preserver the Z coordinate
		mouseWorldPosition.z = transform.position.z;
		
		//--move the object to where the mouse is
		transform.position = mouseWorldPosition;
	}
}
