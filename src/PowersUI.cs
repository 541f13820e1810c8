/*
 * Runs the three in-round power buttons: index 0 slows time, 1 raises a shield and 2 adds seconds
 * to the timer. ResetPowers refills the countdown timers, clears the once-per-round flags and sets
 * each icon's alpha from the owned stock held by GlobalManager. Every button goes through
 * UsePower, which spends one unit of stock. The two timed powers then start a coroutine that shows
 * a countdown bar, which Update shrinks each frame, and undoes the effect after POWER_DURATION
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PowersUI : MonoBehaviour {

    // components
    public static PowersUI Instance;

    // constants
    private static float POWER_DURATION = 5;
    /// <summary>
    /// Alpha given to icons that cannot be used, whether none are owned or one was already spent.
    /// </summary>
    private static float FADE_AMOUNT    = 0.4f;

    // variables
    private float shieldTime;
    private float slowmoTime;
    private bool isShield;
    private bool isSlowmo;

    // references
    [SerializeField] private Transform shieldCountdownRect;
    [SerializeField] private Transform slowmoCountdownRect;
    [SerializeField] private GameObject shieldCountdownGO;
    [SerializeField] private GameObject slowmoCountdownGO;
    [SerializeField] private Text secondsToAdd;
    [SerializeField] private Image[] powers = new Image[3];

    // other
    private bool[] powersUsed = new bool[3];

    void Awake() {
        Instance = this;
    }

    public void ResetPowers() {
        // Timers are refilled only here, not when a power starts; that is enough because each
        // power can fire once per round.
        shieldTime = slowmoTime = POWER_DURATION;
        isShield = isSlowmo = false;
        powersUsed = new bool[3];

        for (int i = 0; i < 3; ++i) {
            // Owned powers are fully opaque, for example stock 2 gives alpha 1, while stock 0
            // gives alpha 0.4.
            powers[i].color = new Color(powers[i].color.r, powers[i].color.g, powers[i].color.b, GlobalManager.Instance.GetPower(i) > 0 ? 1 : FADE_AMOUNT);
        }
        secondsToAdd.color = new Color(secondsToAdd.color.r, secondsToAdd.color.g, secondsToAdd.color.b, GlobalManager.Instance.GetPower(2) > 0 ? 1 : FADE_AMOUNT);

        // Endless always fades every power, even when owned, since UsePower refuses every power in
        // that mode.
        if (GlobalManager.Instance.GetSelectedGameMode() == GameObjects.ENDLESS) {
            for (int i = 0; i < 3; ++i)
                powers[i].color = new Color(powers[i].color.r, powers[i].color.g, powers[i].color.b, FADE_AMOUNT);
            secondsToAdd.color = new Color(secondsToAdd.color.r, secondsToAdd.color.g, secondsToAdd.color.b, FADE_AMOUNT);
        }
    }

    void Update() {
        if (isShield) {
            shieldTime -= Time.deltaTime;
            // With shieldTime at 2.5 the bar scale is 2.5 / 5 = 0.5. The clamp stops the scale
            // going negative if a frame runs past zero before the coroutine clears the flag.
            float countdownPercent = Mathf.Clamp01(shieldTime / POWER_DURATION);
            // The two-argument Vector3 constructor sets z to 0.
            shieldCountdownRect.localScale = new Vector3(countdownPercent, shieldCountdownRect.localScale.y);
        }
        if (isSlowmo) {
            slowmoTime -= Time.deltaTime;
            float countdownPercent = Mathf.Clamp01(slowmoTime / POWER_DURATION);
            slowmoCountdownRect.localScale = new Vector3(countdownPercent, slowmoCountdownRect.localScale.y);
        }
    }

    /// <summary>
    /// Fails when none owned, already used this round, or in endless. The stock is only decremented
    /// on success.
    /// </summary>
    public bool UsePower(int _index) { // return true if power was activated/used, false otherwise
        // _index must be 0 to 2, or powersUsed and powers throw. Each failure plays the same
        // locked animation and sound.
        if (GlobalManager.Instance.GetPower(_index) <= 0 || powersUsed[_index] || GlobalManager.Instance.GetSelectedGameMode() == GameObjects.ENDLESS) {
            powers[_index].GetComponent<Animator>().SetTrigger("Locked");
            AudioManager.Instance.Play("Locked");
            return false;
        }

        // Stock is spent only after every check passes, and the power is then marked used so a
        // second press this round fails.
        GlobalManager.Instance.DecrementPower(_index);
        powersUsed[_index] = true;

        return true;
    }

    public void SlowTime() {
        if(UsePower(0)) {
            GameManager.Instance.SlowTime(3);
            // The coroutine is started by name, so renaming DeactivateSlowTime breaks this call
            // without a compile error.
            StartCoroutine("DeactivateSlowTime");
        }
    }

    IEnumerator DeactivateSlowTime() {
        slowmoCountdownGO.SetActive(true);
        isSlowmo = true;

        yield return new WaitForSeconds(POWER_DURATION);

        isSlowmo = false;
        slowmoCountdownGO.SetActive(false);
        Color temp = powers[0].color;
        powers[0].color = new Color(temp.r, temp.g, temp.b, FADE_AMOUNT);
        // Slow motion ends by restoring GlobalManager's maximum reaction time.
        GameManager.Instance.SlowTime(GlobalManager.Instance.GetMaxReactionTime());
    }

    public void Protect() {
        if(UsePower(1)) {
            GameManager.Instance.DisOrActShield(true);
            StartCoroutine("DeactivateShield");
        }
    }

    IEnumerator DeactivateShield() {
        shieldCountdownGO.SetActive(true);
        isShield = true;

        yield return new WaitForSeconds(POWER_DURATION);

        isShield = false;
        shieldCountdownGO.SetActive(false);
        Color temp = powers[1].color;
        powers[1].color = new Color(temp.r, temp.g, temp.b, FADE_AMOUNT);
        GameManager.Instance.DisOrActShield(false);
    }

    public void AddSeconds() {
        if(UsePower(2)) {
            // Adds POWER_DURATION, 5 seconds, at once. No coroutine is needed, so the icon and the
            // seconds text fade straight away.
            TimerUI.Instance.IncrementTimer(POWER_DURATION);
            Color temp = powers[2].color;
            powers[2].color = new Color(temp.r, temp.g, temp.b, FADE_AMOUNT);
            secondsToAdd.color = new Color(secondsToAdd.color.r, secondsToAdd.color.g, secondsToAdd.color.b, FADE_AMOUNT);
        }
    }
}
