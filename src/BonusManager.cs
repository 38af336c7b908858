/*
 * Runs a repeating bonus round. A coroutine waits, picks one of seven bonus kinds at random and
 * spawns the pickup object, then uses Invoke to show a popup button after an activation delay and
 * hide it after a fade delay. A tap while the popup is up calls SetBonus, which cancels those
 * pending invokes and applies the chosen effect. Most effects are coroutines that switch something
 * on, wait the effect time and switch it back. SetBonusEffectTime must run before the cycle
 * starts, because it builds the waits these coroutines yield, and NullAllBonuses undoes every
 * effect at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : MonoBehaviour
{
    /// <summary>
    /// Awake keeps the first instance here and destroys the GameObject of any later one.
    /// </summary>
    public static BonusManager singleton;

    public float bonusSpawnRate = 4;
    public float bonusFadeTime = 1;
    /// <summary>
    /// Seconds from spawn until the popup shows, computed as 12 divided by world speed, so speed 4
    /// gives 3.
    /// </summary>
    private float bonusActivationTime;
    private float startBonusActivationTime;
    /// <summary>
    /// Bare inspector fade value, kept because bonusFadeTime is rebuilt as this plus the activation
    /// time; with defaults and speed 4 that is 1 + 3 = 4, so the popup stays up for one second.
    /// </summary>
    private float startBonusFadeTime;
    public float bonusEffectTime = 3;
    /// <summary>
    /// Full effect length: bonusEffectTime plus the extra passed to SetBonusEffectTime, also sent
    /// to TimeManager as the bonus max time.
    /// </summary>
    private float bonusTime;

    public Button bonusUI;
    public BonusObj bonusObj;
    public Animator carHelpersAnimator;
    public ParticleSystem wind;
    public ParticleSystem windFast;
    public Sprite[] bonusSprites;
    public AudioClip bonusPopupSound;
    public AudioClip hornEffect;
    public AudioClip nitroEffect;

    private bool isBonusActive;
    /// <summary>
    /// These waits stay null until SetBonusEffectTime runs, and yielding null waits only one frame.
    /// </summary>
    private WaitForSeconds bonusUpdateTime;
    private WaitForSeconds bonusEffect;
    private WaitForSeconds bonusEffectOffAnimationTime;
    private WaitForSeconds bonusEffectOffAnimationLength;

    private Coroutine bonusCycle;
    private Coroutine timeFreezeBonus;
    private Coroutine carHelpersBonus;
    private Coroutine nitroBoostBonus;
    private Coroutine moveReverseBonus;

    /// <summary>
    /// Drawn by BonusCycle and read later by ShowBonusUI and SetBonus to pick the sprite and the
    /// effect.
    /// </summary>
    private int currentBonusID;
    private ParticleSystem.MainModule main;
    private static readonly int animStateHelp = Animator.StringToHash("Help");

    private Player player;
    private AudioSource bonusSource;
    /// <summary>
    /// Passed to the player by the shield bonus; NullAllBonuses passes 0 instead.
    /// </summary>
    private int mistakesCount = 1;
    private Canvases canvases;
    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        bonusSource = GetComponent<AudioSource>();
    }
    private void Start()
    {
        bonusActivationTime = 12 / EnvironmentManager.singleton.GetWorldSpeed();
        startBonusFadeTime = bonusFadeTime;
        bonusFadeTime = bonusFadeTime + bonusActivationTime;
        startBonusActivationTime = bonusActivationTime;
        player = FindObjectOfType<Player>();
        main = wind.main;
        canvases = FindObjectOfType<Canvases>();
    }
    public void StartBonusCycle()
    {
        bonusCycle = StartCoroutine(BonusCycle());
    }
    public void StopBonusCycle()
    {
        if (bonusCycle != null) StopCoroutine(bonusCycle);
        // Drops this round's pending ShowBonusUI and HideBonusUI calls so the popup cannot appear
        // after stopping.
        CancelInvoke();
        HideBonusUI();
    }

    IEnumerator BonusCycle()
    {
        while (true)
        {
            // The period is bonusSpawnRate plus bonusEffectTime, which is 4 + 3 = 7 seconds with
            // defaults.
            yield return bonusUpdateTime;
            // Integer Range excludes the upper bound, so IDs run 0 to 6 and index bonusSprites,
            // which needs at least seven entries.
            currentBonusID = Random.Range(0, 7);
            bonusObj.Spawn(EnvironmentManager.singleton.GetWorldSpeed());
            // Both delays count from the spawn, so the popup shows at the activation time and
            // hides at the fade time.
            Invoke("ShowBonusUI", bonusActivationTime);
            Invoke("HideBonusUI", bonusFadeTime);

        }
    }

    void ShowBonusUI()
    {
        // The pickup object is removed as soon as its popup shows.
        bonusObj.Deactivate();
        isBonusActive = true;
        bonusSource.PlayOneShot(bonusPopupSound);
        if (currentBonusID == 0)
        {
            bonusUI.image.sprite = bonusSprites[0];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 1)
        {
            bonusUI.image.sprite = bonusSprites[1];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 2)
        {
            bonusUI.image.sprite = bonusSprites[2];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 3)
        {
            bonusUI.image.sprite = bonusSprites[3];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 4)
        {
            bonusUI.image.sprite = bonusSprites[4];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 5)
        {
            bonusUI.image.sprite = bonusSprites[5];
            bonusUI.gameObject.SetActive(true);
        }
        else if (currentBonusID == 6)
        {
            bonusUI.image.sprite = bonusSprites[6];
            bonusUI.gameObject.SetActive(true);
        }
    }

    public void HideBonusUI()
    {
        bonusUI.gameObject.SetActive(false);
        isBonusActive = false;
    }

    public void SetBonus()
    {
        // Cancelling before the active check means a tap that comes before the popup shows also
        // drops this round's pending show and hide, so that round gives nothing.
        CancelInvoke();
        if (!isBonusActive) return;
        HideBonusUI();
        TimeManager.singleton.AddHalfTime();  
        if (currentBonusID == 0)
        {
            // Restarting resets the effect timer; the stopped run never reaches its restore lines,
            // but the new run's restore covers them.
            if (timeFreezeBonus != null) StopCoroutine(timeFreezeBonus);
            timeFreezeBonus = StartCoroutine(StartTimeFreeze());
            // TimeManager gets the same duration that the coroutine waits.
            TimeManager.singleton.SetBonusMaxTime(bonusTime);
        }
        else if (currentBonusID == 1)
        {
            if (carHelpersBonus != null) StopCoroutine(carHelpersBonus);
            carHelpersBonus = StartCoroutine(StartCarHelpers());
            bonusSource.PlayOneShot(hornEffect);
            TimeManager.singleton.SetBonusMaxTime(bonusTime);
        }
        else if (currentBonusID == 2)
        {
            if (nitroBoostBonus != null) StopCoroutine(nitroBoostBonus);
            nitroBoostBonus = StartCoroutine(StartNitroBoost());
            bonusSource.PlayOneShot(nitroEffect);
            TimeManager.singleton.SetBonusMaxTime(bonusTime);
        }
        else if (currentBonusID == 3)
        {
            SetShield();
        }
        else if (currentBonusID == 4)
        {
            // This kind ends the game at once.
            SetEngineDie();
        }
        else if (currentBonusID == 5)
        {
            if (moveReverseBonus != null) StopCoroutine(moveReverseBonus);
            moveReverseBonus = StartCoroutine(StartMoveReverse());
            TimeManager.singleton.SetBonusMaxTime(bonusTime);
        }
        else if (currentBonusID == 6)
        {
            GameManager.singleton.cardsAmount++;
            canvases.ShowCoinEffect();
            player.PlayCoinEffect();
        }
    }
    IEnumerator StartTimeFreeze()
    {
        canvases.timeManagerUI.SetFreezeUI();
        TimeManager.singleton.SetFreezeTime(true);
        // Waits bonusTime seconds, for example 3 + 2 = 5 when SetBonusEffectTime got 2.
        yield return bonusEffect;
        TimeManager.singleton.SetFreezeTime(false);
        canvases.timeManagerUI.SetNormalUI();
        yield return null;
    }
    IEnumerator StartCarHelpers()
    {
        carHelpersAnimator.SetBool(animStateHelp, true);
        // Player control is off while the helper cars act and is switched back on after the wait.
        player.enabled = false;
        CarManager.singleton.StartCarDestroyBonus();
        yield return bonusEffect;
        CarManager.singleton.StopCarDestroyBonus();
        player.enabled = true;
        carHelpersAnimator.SetBool(animStateHelp, false);
        yield return null;
    }

    IEnumerator StartNitroBoost()
    {
        wind.Stop();
        windFast.Play();
        player.ShowNitroEffect();
        CarManager.singleton.ShowNitroBonuses();
        EnvironmentManager.singleton.SetDoubledSpeed();
        // Recomputed from the faster world speed so popups during the boost come sooner;
        // SetStartBonusActivationTime restores it afterwards.
        bonusActivationTime = 12 / EnvironmentManager.singleton.GetWorldSpeed();
        bonusFadeTime = startBonusFadeTime + bonusActivationTime;
        // A repeat pickup stopped the earlier run before it restored the step, so the doubling
        // starts from the start step.
        GameManager.singleton.SetStartDistanceStep();
        GameManager.singleton.SetDistanceStep(GameManager.singleton.GetDistanceStep() * 2);
        yield return bonusEffect;
        EnvironmentManager.singleton.SetStartSpeed();
        SetStartBonusActivationTime();
        GameManager.singleton.SetStartDistanceStep();
        wind.Play();
        windFast.Stop();
        player.HideNitroEffect();
        CarManager.singleton.HideNitroBonuses();
        yield return null;
    }

    void SetShield()
    {
        player.SetMistakesCount(mistakesCount);
    }
    void SetEngineDie()
    {
        GameManager.singleton.GameOver();
    }
    IEnumerator StartMoveReverse()
    {
        player.ChangeCarMove();
        // Grants cards for the base effect time rounded up, so 2.5 gives 3; the extra time in
        // bonusTime is not counted.
        GameManager.singleton.PlusCards(Mathf.CeilToInt(bonusEffectTime));
        yield return bonusEffect;
        player.RestoreCarMove();
        yield return null;
    }

    public void NullAllBonuses()
    {
        // Stops the spawn cycle and every running effect coroutine. Their restore steps after the
        // wait never run, so each effect is undone by hand below.
        StopAllCoroutines();
        CancelInvoke();
        bonusObj.Deactivate();
        TimeManager.singleton.SetFreezeTime(false);
        CarManager.singleton.StopCarDestroyBonus();
        carHelpersAnimator.SetBool(animStateHelp, false);
        player.enabled = true;
        EnvironmentManager.singleton.SetStartSpeed();
        SetStartBonusActivationTime();
        GameManager.singleton.SetStartDistanceStep();
        player.SetMistakesCount(0);
        player.RestoreCarMoveWithoutSound();
        wind.Play();
        windFast.Stop();
        player.HideNitroEffect();
        CarManager.singleton.HideNitroBonuses();
        canvases.timeManagerUI.SetNormalUI();
        bonusSource.Stop();
        TimeManager.singleton.SetBonusMaxTime(0);
    }

    void SetStartBonusActivationTime()
    {
        // Returns to the timings captured in Start, before any speed change.
        bonusActivationTime = startBonusActivationTime;
        bonusFadeTime = startBonusFadeTime + bonusActivationTime;
    }

    public void SetBonusEffectTime(float time)
    {
        bonusTime = bonusEffectTime + time;
        bonusEffect = new WaitForSeconds(bonusTime);
        // The spawn period uses bonusEffectTime alone, so the extra time never lengthens the
        // cycle.
        bonusUpdateTime = new WaitForSeconds(bonusSpawnRate + bonusEffectTime);
    }
}
