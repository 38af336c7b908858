/*
 * Hides the mouse cursor when this object awakes.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	void Awake () {
        Cursor.visible = false;
	}
	
}
