/*
 * The player's input and hit logic. The left and right buttons cast a ray sideways: a car in that
 * direction is destroyed, while anything else, or nothing, counts as a miss. The first car hit in
 * a round starts the odometer, the bonus cycle and the timer, and every hit tells the car manager
 * to advance and adds time. Each miss spends one unit of mistakesCount, a bonus shield, and a miss
 * with none left ends the game. SetAnimator must run before any move, as PlayerSetup does after
 * spawning a model.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Player : MonoBehaviour {

	private static readonly string rightString = "Right";
	private static readonly string leftString = "Left";

	private static readonly int animRight = Animator.StringToHash("Right");
	private static readonly int animLeft = Animator.StringToHash("Left");
	private static readonly int animIdle = Animator.StringToHash("Idle");
	private static readonly int animStateDieRight = Animator.StringToHash("DeathRight");
	private static readonly int animStateDieLeft = Animator.StringToHash("DeathLeft");

	public Transform[] hitParticles;
	public Vector3 leftParticles,
	rightParticles,
	centerParticles;

	public GameObject [] bonusIcons;

	public AudioClip roundStart;
	public AudioClip coinEffect;
	public AudioClip bonusOff;

	private Ray ray;
	private Transform thisTransform;
	private RaycastHit hit;
	private Car hitCar;
	private Animator anim;
	private int hitParticleIndex;
	private int carsKilled;
	private int mistakesCount;
	private int btnThreshold;
	private int carMoveRight = 1;
	private int carMoveLeft = -1;
	private LensFlare[] flares;
	private bool rightBtn;
	private bool leftBtn;
	private AudioSource playerSource;

	private void Awake() {
		ray = new Ray();
		// The ray's origin is computed once here, 0.37 up and 0.5 back from the player; each move
		// changes only its direction.
		ray.origin = new Vector3(transform.position.x,transform.position.y+0.37f,transform.position.z-0.5f);
		thisTransform = transform;
		playerSource = GetComponent<AudioSource>();
	}

	private void Start() {
		flares = GetComponentsInChildren<LensFlare>();
	}

	private void Update() {

		if(CrossPlatformInputManager.GetButtonDown(rightString)){
			rightBtn = true;
			// A press opens a two-frame wait during which the other button can still join. For
			// example, a press on frame 1 sets 2 and the else branch drops it to 1, frame 2 drops
			// it to 0, and frame 3 acts.
			if(btnThreshold == 0) btnThreshold = 2;
		}

		if(CrossPlatformInputManager.GetButtonDown(leftString)) {
			leftBtn=true;
			if(btnThreshold ==0) btnThreshold = 2;
		}

		if (btnThreshold == 0){
			if(rightBtn && leftBtn) {
				// Pressing both buttons within the wait triggers a bonus instead of a move.
				BonusManager.singleton.SetBonus();
			}
			else if(rightBtn) Move(carMoveRight);
			else if(leftBtn) Move(carMoveLeft);

			rightBtn=false;
			leftBtn=false;
			btnThreshold=0;
		}
		else btnThreshold--;
	}


	private void Move(float sign) {
		// The sign comes from carMoveRight or carMoveLeft, which ChangeCarMove swaps so the
		// buttons act mirrored.
		ray.direction = thisTransform.right * sign;

		if(Physics.Raycast(ray,out hit)) { // перед игроком есть препятствие
			hitCar = hit.collider.GetComponent<Car>();
			if(hitCar) { // перед ним машинка
				// carsKilled is zero only before the first hit of a round, because StartNewRound
				// resets it.
				if(carsKilled==0) {
					GameManager.singleton.StartOdometer();
					BonusManager.singleton.StartBonusCycle();
					TimeManager.singleton.SetFreezeTime(false);
				}

				carsKilled++;
				// Hides the previous hit effect before placing a randomly chosen one on the swing
				// side.
				hitParticles[hitParticleIndex].gameObject.SetActive(false);
				if(sign>0) { // взмах вправо
					anim.SetTrigger(animRight);
					hitParticleIndex = Random.Range(0,hitParticles.Length);
					hitParticles[hitParticleIndex].localPosition = rightParticles;
					hitParticles[hitParticleIndex].gameObject.SetActive(true);
				}
				else { // влево
					anim.SetTrigger(animLeft);
					hitParticleIndex = Random.Range(0,hitParticles.Length);
					hitParticles[hitParticleIndex].localPosition = leftParticles;
					hitParticles[hitParticleIndex].gameObject.SetActive(true);
				}
				hitCar.DestroyCar();
				CarManager.singleton.NextIteration();
				TimeManager.singleton.PlusTime();
			}
			else { // перед ним препятствие
				// With no shield left, a miss ends the game and the hit particles are turned off
				// one second later.
				if(mistakesCount <= 0) {
					ShowDieEffect();
					GameManager.singleton.GameOver();
					Invoke("OffAllParticles",1.0f);
				}
				else {
					TimeManager.singleton.PlusTime();
					mistakesCount--;
					// Spending the last shield plays the bonus-off sound and hides the shield
					// icon.
					if(mistakesCount==0) {
						EnvironmentManager.singleton.envSource.PlayOneShot(bonusOff);
						bonusIcons[0].SetActive(false);
					}
				}
			}
		}
		else { // перед ним пусто
			if(mistakesCount <= 0) {
				ShowDieEffect();
				GameManager.singleton.GameOver();
				Invoke("OffAllParticles",1.0f);
			}
			else {
				TimeManager.singleton.PlusTime();
				mistakesCount--;
				if(mistakesCount==0) {
					bonusIcons[0].SetActive(false);
					EnvironmentManager.singleton.envSource.PlayOneShot(bonusOff);
				}
			}
		}
	}


	public void StartNewRound() {
		carsKilled = 0;
		playerSource.PlayOneShot(roundStart);
	}

	public int GetCarsKilledNumber() {
		return carsKilled;
	}

	public void PlusCarsKilledNumber() {
		carsKilled++;
	}

	public void SetMistakesCount(int amount) {
		mistakesCount = amount;
		// bonusIcons[0] is shown while any misses remain; ChangeCarMove and the restore methods
		// toggle bonusIcons[1].
		if(mistakesCount==0) bonusIcons[0].SetActive(false);
		else bonusIcons[0].SetActive(true);
	}

	public void ChangeCarMove() {
		carMoveRight = -1;
		carMoveLeft = 1;
		bonusIcons[1].SetActive(true);
	}

	public void RestoreCarMove() {
		carMoveRight = 1;
		carMoveLeft = -1;
		bonusIcons[1].SetActive(false);
		EnvironmentManager.singleton.envSource.PlayOneShot(bonusOff);
	}

	/// <summary>
	/// Same as RestoreCarMove, but without the bonus-off sound.
	/// </summary>
	public void RestoreCarMoveWithoutSound() {
		carMoveRight = 1;
		carMoveLeft = -1;
		bonusIcons[1].SetActive(false);
	}



	public void SetAnimator() {
		anim = GetComponentInChildren<Animator>();
	}

	public void SetAnimatorIdle() {
		anim.SetTrigger(animIdle);
	}

	public void ShowDieEffect() {
		hitParticles[hitParticleIndex].gameObject.SetActive(false);
		// Move and ShowDieEffect share hitParticleIndex, so the next hit hides whichever effect
		// this one shows.
		hitParticleIndex = Random.Range(0,hitParticles.Length);
		hitParticles[hitParticleIndex].localPosition = centerParticles;
		hitParticles[hitParticleIndex].gameObject.SetActive(true);
	}

	public void ShowDeadAnimation(int _orientation) {
		// Orientation 1 plays the left death animation and any other value plays the right one.
		if(_orientation == 1) anim.SetTrigger(animStateDieLeft);
		else anim.SetTrigger(animStateDieRight);
	}

	public void ShowNitroEffect() {
		for(int a=0; a<flares.Length; a++) flares[a].enabled = true;
	}

	public void HideNitroEffect() {
		for(int a=0; a<flares.Length; a++) flares[a].enabled = false;
	}

	public void OffAllParticles() {
		for(int a=0; a<hitParticles.Length; a++) hitParticles[a].gameObject.SetActive(false);
	}

	public void PlayDeadSound() {
		EnvironmentManager.singleton.PlayDeadSound();
	}

	public void PlayCoinEffect() {
		playerSource.PlayOneShot(coinEffect);
	}
}
