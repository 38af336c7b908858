/*
 * Turns this object around its local Y axis for the start screen. Horizontal mouse or touch drag
 * turns it directly. After input stops, the last turn speed fades to zero, and with no input at
 * all the object drifts slowly.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

// для перемотки карт начального экрана
public class CameraMoveAround : MonoBehaviour {

	private static readonly string HorizontalAxis = "Mouse X";
	private float speed=2f;
	private float h;
	private float idleSpeed;
	private float smoothSpeed;
	private float smoothGravity=4f;
	private Transform thisTransform;
	private Vector3 localRotation;

	private void Awake() { 
		thisTransform = transform;
		localRotation = thisTransform.localEulerAngles;
		// One thirtieth of speed, so the idle drift subtracts 2/30 ≈ 0.067 degrees each frame.
		idleSpeed = speed/30;
	}

	private void Update() {
		
		h = CrossPlatformInputManager.GetAxisRaw(HorizontalAxis);
		if(h!=0) {
			// Kept so the turn can coast after input stops. For example, h = 0.5 turns 1 degree
			// per frame, which then loses 4 per second and stops after about 0.25 s.
			smoothSpeed = h*speed;
			localRotation.y -= smoothSpeed;
			thisTransform.localEulerAngles = localRotation; 
		}
		else if(Input.touchCount==0) {
			if(smoothSpeed>0) {
				localRotation.y-=smoothSpeed;
				thisTransform.localEulerAngles = localRotation;
				smoothSpeed -= Time.deltaTime * smoothGravity;
				// Values under 0.004 snap to zero so the decay ends and the idle drift takes over.
				if(smoothSpeed<0.004) smoothSpeed=0;
			}
			else if( smoothSpeed<0 ) {
				localRotation.y-=smoothSpeed;
				thisTransform.localEulerAngles = localRotation;
				smoothSpeed += Time.deltaTime * smoothGravity;
				if(smoothSpeed>-0.004) smoothSpeed=0;
			}
			else {
				localRotation.y -= idleSpeed;
				thisTransform.localEulerAngles = localRotation;
			}
		}
	}
}
