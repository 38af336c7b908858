/*
 * A traffic car that the game moves forward along world Z in steps, either smoothly in a coroutine
 * or at once, and that shows hit, death and nitro effects. The field step holds the target Z:
 * ActivateCar sets it from the spawn point and each move adds stepDistance, so activation must
 * come before any move. On destruction the car hands its death effect to the car manager and its
 * sound to the environment. The death animation keeps isReady false for half a second, then the
 * car disables itself.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour {

	private static readonly int animStateRight = Animator.StringToHash("Right");
	private static readonly int animStateLeft = Animator.StringToHash("Left");
	private static readonly int animStateIdle = Animator.StringToHash("Idle");
	private static readonly int animStateDie = Animator.StringToHash("Die");
	private static readonly int animStateDeath = Animator.StringToHash("Blend");

	public float stepDistance;

	public float timeToStep;
	[HideInInspector]
	public int carIndex;
	public GameObject[] dieParticles;
	public ParticleSystem idleParticles;
	[HideInInspector]
	public bool isReady = true;
	[HideInInspector]
	public int carType; // тип машинки 1 - обычная, 2 - грузовик, 3 - автобус
	private float speed;
	private int orientation;
	private int index;
	private int dieAnimation;

	private Transform thisTransform;
	private float timeToEndCycle;
	private WaitForFixedUpdate fixedUpdate;
	private float step;
	private Vector3 vectorStep;
	private Vector3 startPosition;
	private Animator anim;
	private LensFlare[] flares;

	private void Awake() {
		thisTransform = transform;
		fixedUpdate = new WaitForFixedUpdate();
		anim = GetComponentInChildren<Animator>();
		// A random animation offset per car, so cars spawned together do not animate in lockstep.
		anim.SetFloat("Offset",Random.Range(0f,1f));
	}

	private void Start() {
		flares = GetComponentsInChildren<LensFlare>();
	}


	public IEnumerator Move() {
		// The move runs for twice the smoothing time. For example, timeToStep 0.1 with a 0.02
		// fixed step gives about 10 passes.
		timeToEndCycle = 2*timeToStep;
		step += stepDistance;
		vectorStep.x = thisTransform.position.x;
		vectorStep.y = thisTransform.position.y;
		while(timeToEndCycle > 0) {
			// speed is the velocity that SmoothDamp updates, and it persists between calls, so a
			// new move carries on any velocity left from the previous one.
			vectorStep.z = Mathf.SmoothDamp(thisTransform.position.z,step,ref speed,timeToStep);
			thisTransform.position = vectorStep;
			timeToEndCycle -= Time.fixedDeltaTime;
			// Snaps to the exact target on the final pass, so SmoothDamp never leaves the car
			// short of step.
			if(timeToEndCycle <=0) vectorStep.z = step;
			yield return fixedUpdate;
		}
		thisTransform.position = vectorStep;
		yield return null;
	}



	public void MoveImmediately() {
		vectorStep.x = thisTransform.position.x;
		vectorStep.y = thisTransform.position.y;
		vectorStep.z = thisTransform.position.z + stepDistance;
		// step advances by the same amount, so it stays equal to the position and a later smooth
		// move starts from here.
		step += stepDistance;
		thisTransform.position = vectorStep;
	}

	public void ActivateCar(Vector3 placeHolder,int _orientation) {
		orientation = _orientation;
		startPosition = placeHolder;
		thisTransform.position = startPosition;
		// Resets the move target to the spawn Z; without this, the next Move would aim relative to
		// where the car stood before it was deactivated.
		step = placeHolder.z;
		if(idleParticles != null) idleParticles.Play(true);
		gameObject.SetActive(true);
	}

	public void DestroyCar() {
		if(idleParticles != null) {
			idleParticles.Clear(true);
			idleParticles.Stop(true);
		}
		CarManager.singleton.ShowDeadEffect(carType,transform.position,orientation);
		gameObject.SetActive(false);
		EnvironmentManager.singleton.PlayDeadSound();
	}

	public void Attack() {
		if(orientation == 1) anim.SetTrigger(animStateLeft);
		else anim.SetTrigger(animStateRight);
		CarManager.singleton.AnimDeadPlayer(orientation);
	}

	public void ShowDieEffect() {
		// Spawns one randomly chosen prefab from dieParticles at the car's position, so the array
		// must not be empty.
		Instantiate(dieParticles[Random.Range(0,dieParticles.Length)]).transform.position = thisTransform.position;
	}

	public void ShowNitroEffect() {
		for(int a=0; a<flares.Length; a++) flares[a].enabled = true;
	}

	public void HideNitroEffect() {
		for(int a=0; a<flares.Length; a++) flares[a].enabled = false;
	}

	public void ResetAnimator() {
		anim.SetTrigger(animStateIdle);
	}

	public void SetActiveTrue(Vector3 _position) {
		// Caches the transform here too, in case Awake has not yet run on an object that was never
		// active.
		if(!thisTransform) {
			thisTransform = transform;
		}
		thisTransform.position = _position;
		gameObject.SetActive(true);
	}

	public void ShowDeadAnimation(int _orientation) {
		// isReady stays false until DestroyImmediately runs 0.5 s later. Orientation 1 sets a
		// Blend value of 1, 2 or 3.
		isReady = false;
		if(_orientation == 1) {
			dieAnimation = Random.Range(1,4);
			anim.SetTrigger(animStateDie);
			anim.SetFloat(animStateDeath,dieAnimation);
		}
		else {
			dieAnimation = Random.Range(-1,-4);
			anim.SetTrigger(animStateDie);
			anim.SetFloat(animStateDeath,dieAnimation);
		}
		Invoke("DestroyImmediately",0.5f);
	}

	private void DestroyImmediately() {
		isReady = true;
		gameObject.SetActive(false);
	}

}
