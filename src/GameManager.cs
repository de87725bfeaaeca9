/*
 * Drives one level's HUD and end states from shared Globals values. Each frame, Update copies
 * shield and health into the sliders, brings in the boss when Globals.BringBoss is 1, and checks
 * boss kills for a win or health for a loss. A win or a loss is handled once, guarded by WinOnce
 * or DieOnce. Either one hides the controls and HUD, then starts coroutines that fade a panel in
 * and, after three seconds, show the shared results panel as passed or failed. A coroutine started
 * in Start shows one enemy for a timed window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement; //Loads new scene
using UnityEngine.UI;//Works with canvas

public class GameManager : MonoBehaviour
{
    public Slider ShieldSlider; // Show shield bar
    /// <summary>
    /// Latch for the hit sound: it is 1 until ResetHitSound clears it, so a Globals.Hit that stays
    /// at 1 plays the clip only once per reset cycle.
    /// </summary>
    private int HitSoundOnce;


    public Slider HealthSlider;

    public GameObject ShieldBar;
    public GameObject HealthBar; // Show health bar

    public GameObject Explode1;
    public GameObject Explode2;
    public GameObject Explode3;
    public GameObject Explode4;
    public GameObject Explode5;
    public GameObject Explode6;
    public GameObject ExplodeFinish;

    public GameObject Ship;
    /// <summary>
    /// Set to 1 by GameOverFunction; it stops repeat game-over handling and keeps Update from
    /// showing the shield bar again after death.
    /// </summary>
    private int DieOnce;

    public GameObject Sticks;
    public GameObject ButtonA;
    public GameObject ButtonB;
    public GameObject ButtonR;
    public GameObject ButtonL;

    public GameObject NormalMusic;
    public GameObject SadMusic;
    public GameObject BossMusic;
    public GameObject WinMusic;

    public GameObject ActiveEnemy1;
     
     public GameObject Shield1;
 

    public GameObject Boss;
    public GameObject Boss2;
    /// <summary>
    /// Set to 1 once a win is handled, so the win block runs only once and the shield bar stays
    /// hidden afterwards.
    /// </summary>
    public int WinOnce;
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject SheildText;
    public GameObject HealthText;
    public GameObject Joysticks;
    public GameObject Rbutton;
    public GameObject Lbutton;
    public GameObject Abutton;
    public GameObject Bbutton;
    public GameObject Bomb1;
    public GameObject Bomb2;
    public GameObject Bomb3;
    public GameObject SheildSliders;
    public GameObject HealthSliders;
    public GameObject ResultsPanel;
    public GameObject MissionFailed;
    public GameObject MissionPassed;
    public GameObject NextButton;
    public GameObject RetryButton;

    void Start()
    {

        Application.targetFrameRate = 300;


        StartCoroutine(ActivateEnemies()); // put enemies in a sequence

    }

    void Update()
    {
        // In any scene except Level3, two boss kills are enough to win.
        if (Globals.BossKilled >= 2) //Win
        {
            if (SceneManager.GetActiveScene().name != "Level3")
            {
                if (WinOnce == 0)
                {
                    WinOnce = 1;
                    BossMusic.SetActive(false);
                    NormalMusic.SetActive(false);
                    WinMusic.SetActive(true);
                    StartCoroutine(FadeWin());
                    StartCoroutine(WinPanelShow());
                    SheildText.SetActive(false);
                    HealthText.SetActive(false);
                    Joysticks.SetActive(false);
                    Rbutton.SetActive(false);
                    Lbutton.SetActive(false);
                    Abutton.SetActive(false);
                    Bbutton.SetActive(false); //hide all elements
                    Bomb1.SetActive(false);
                    Bomb2.SetActive(false);
                    Bomb3.SetActive(false);
                    ShieldBar.SetActive(false);
                    HealthBar.SetActive(false);
                    SheildSliders.SetActive(false);
                    HealthSliders.SetActive(false);
                }
            }
        }

        // Level3 needs both counters at 2 or more; the block above skips Level3 by name, so each
        // scene uses only one of the two win checks.
        if (Globals.BossKilled >= 2 && Globals.BossKilledNext >=2 ) //Win
        {
            if (SceneManager.GetActiveScene().name == "Level3")
            {
                if (WinOnce == 0)
                {
                    WinOnce = 1;
                    BossMusic.SetActive(false);
                    NormalMusic.SetActive(false);
                    WinMusic.SetActive(true);
                    StartCoroutine(FadeWin());
                    StartCoroutine(WinPanelShow());
                    SheildText.SetActive(false);
                    HealthText.SetActive(false);
                    Joysticks.SetActive(false);
                    Rbutton.SetActive(false);
                    Lbutton.SetActive(false);
                    Abutton.SetActive(false);
                    Bbutton.SetActive(false); //hide all elements
                    Bomb1.SetActive(false);
                    Bomb2.SetActive(false);
                    Bomb3.SetActive(false);
                    ShieldBar.SetActive(false);
                    HealthBar.SetActive(false);
                    SheildSliders.SetActive(false);
                    HealthSliders.SetActive(false);
                }
            }
        }

        // Setting BringBoss to 2 makes this run once: the boss objects and music switch only on
        // the frame the value is first seen as 1.
        if (Globals.BringBoss == 1)
        {
            Globals.BringBoss = 2;
            Boss.SetActive(true);
            Boss2.SetActive(true);
            BossMusic.SetActive(true);
            NormalMusic.SetActive(false);
        }

       



        // The values are assigned every frame, so the bars always show the current Globals values,
        // clamped by each slider's min and max.
        ShieldSlider.value = Globals.Shields;
        HealthSlider.value = Globals.Health;



        if (Globals.Shields <= 0)
        {
            ShieldBar.SetActive(false); //no shields
        }

        // The shield bar comes back when shields rise above zero, but not after a win or a death,
        // because those handlers hide it.
        if (Globals.Shields > 0 && WinOnce == 0)
        {
            if (DieOnce == 0)
            {
                ShieldBar.SetActive(true); //shields

            }
        }

        // This runs on every frame while health is at or below zero; the DieOnce guard in
        // GameOverFunction does the game-over work only once.
        if (Globals.Health <= 0)
        {
            HealthBar.SetActive(false); //player dies
            GameOverFunction(); // do game over
        }

        // Plays this object's AudioSource; the reset 0.05 seconds later clears both the latch and
        // Globals.Hit so the next hit can sound.
        if (Globals.Hit==1)
        {
            if (HitSoundOnce == 0)
            {
                HitSoundOnce = 1;
                GetComponent<AudioSource>().Play();
                StartCoroutine(ResetHitSound());

            }
        }

        // Only a count of exactly 4 gives the shield; the counter then returns to 0 and arches are
        // counted again.
        if (Globals.Arches == 4)
        {
            Shield1.SetActive(true); // get shield
            Globals.Arches = 0;
        }
    }

    /// <summary>
    /// Waits in scaled time, so after game over sets the time scale to 0.3, these 0.05 seconds last
    /// about 0.17 real seconds.
    /// </summary>
    IEnumerator ResetHitSound()
    {
        yield return new WaitForSeconds(0.05f);
        HitSoundOnce = 0;
        Globals.Hit = 0;
    }

    void GameOverFunction()
    {
        if (DieOnce == 0)
        {
            DieOnce = 1;

            // Slows the game to 30% speed for the death sequence; the WaitForSeconds delays in the
            // coroutines started next use scaled time, so the 3 seconds in LosePanelShow take
            // about 10 real seconds.
            Time.timeScale = 0.3f;
            StartCoroutine(Exploders());
            StartCoroutine(FadeLose());
            StartCoroutine(LosePanelShow());
            SheildText.SetActive(false);
            HealthText.SetActive(false);
            Joysticks.SetActive(false);
            Rbutton.SetActive(false);
            Lbutton.SetActive(false);
            Abutton.SetActive(false);
            Bbutton.SetActive(false); //hide all elements
            Bomb1.SetActive(false);
            Bomb2.SetActive(false);
            Bomb3.SetActive(false);
            ShieldBar.SetActive(false);
            HealthBar.SetActive(false);
            SheildSliders.SetActive(false);
            HealthSliders.SetActive(false);
        }
    }

    /// <summary>
    /// Switches to the sad music and hides the on-screen controls. It then shows six explosions,
    /// the next one appearing each time 0.3 seconds pass, then the final one, and destroys Ship
    /// last: 5 × 0.3 + 0.1 + 0.1 = 1.7 scaled seconds in all.
    /// </summary>
    IEnumerator Exploders()
    {
        NormalMusic.SetActive(false);
        BossMusic.SetActive(false);
        SadMusic.SetActive(true);
        WinMusic.SetActive(false);

        Sticks.SetActive(false);
        ButtonA.SetActive(false);
        ButtonB.SetActive(false);
        ButtonR.SetActive(false);
        ButtonL.SetActive(false);

        Explode1.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Explode2.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Explode3.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Explode4.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Explode5.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Explode6.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        ExplodeFinish.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        Destroy(Ship);

    }

    /// <summary>
    /// The enemy appears 12.2 seconds after Start and is switched off 11 seconds later, at 23.2
    /// seconds.
    /// </summary>
    IEnumerator ActivateEnemies() // put enemies in a sequence
    {
        yield return new WaitForSeconds(12.2f);
        ActiveEnemy1.SetActive(true);
        yield return new WaitForSeconds(11f);
        ActiveEnemy1.SetActive(false);
    }

    /// <summary>
    /// Raises the CanvasGroup alpha of WinPanel by a third per second, so a fade from 0 lasts about
    /// 3 seconds, then waits 3 more seconds before putting the results panel in its passed state.
    /// </summary>
    IEnumerator FadeWin()
    {
        // Saves this scene's build index, which LevelClick compares with level numbers, so build
        // order decides what unlocks; replaying an earlier level keeps the higher one saved.
        if (SceneManager.GetActiveScene().buildIndex > PlayerPrefs.GetInt("LevelReached"))
        {
            PlayerPrefs.SetInt("LevelReached", SceneManager.GetActiveScene().buildIndex);
        }

        CanvasGroup canvasGroup = WinPanel.GetComponent<CanvasGroup>();

        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime / 3f;

            yield return null;
        }
        yield return new WaitForSeconds(3f);
        ResultsPanel.SetActive(true);
        MissionFailed.SetActive(false);
        MissionPassed.SetActive(true);
        NextButton.SetActive(true);
        RetryButton.SetActive(false);
    }

    /// <summary>
    /// After 1 second, raises the alpha of LosePanel by half per second, a 2 second fade from 0;
    /// the loop stops once alpha reaches 1.
    /// </summary>
    IEnumerator FadeLose()
    {
        yield return new WaitForSeconds(1f);
        CanvasGroup canvasGroup = LosePanel.GetComponent<CanvasGroup>();

        while (canvasGroup.alpha < 1)
        {
            canvasGroup.alpha += Time.deltaTime /2f;

            yield return null;
        }

        
    }

    /// <summary>
    /// Shows the results panel 3 seconds after game over, however far the fade has got. It asks
    /// AdmobAd to load an interstitial, then shows the failed state with only Retry.
    /// </summary>
    IEnumerator LosePanelShow()
    {
        yield return new WaitForSeconds(3f);
        AdmobAd.Instance().LoadInterstitialAd();
        ResultsPanel.SetActive(true);
        MissionFailed.SetActive(true);
        MissionPassed.SetActive(false);
        NextButton.SetActive(false);
        RetryButton.SetActive(true);
    }

    /// <summary>
    /// Uses the same timing for a win at normal time scale and shows the passed state with Next;
    /// FadeWin sets this same state again after its fade and pause.
    /// </summary>
    IEnumerator WinPanelShow()
    {
        yield return new WaitForSeconds(3f);
        AdmobAd.Instance().LoadInterstitialAd();
        ResultsPanel.SetActive(true);
        MissionFailed.SetActive(false);
        MissionPassed.SetActive(true);
        NextButton.SetActive(true);
        RetryButton.SetActive(false);
    }
}
