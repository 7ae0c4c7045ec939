/*
 * Runs the game's central flow: it loads and saves progress through PlayerPrefs, shows the
 * first-launch introduction, and tracks the love value with its two animated bars. It also scores
 * timed steering objectives and plays the game-over and victory sequences. Awake loads the save
 * and reaches into LevelManager and DialogManager, so their instances must already be set by then.
 * Other scripts reach this component through the static instance to raise love, set objectives or
 * end the game.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ManagerGame : MonoBehaviour
{
    public static ManagerGame instance;
    public GameObject gameOverScreen;
    public Image refImageGameOver;
    public AudioSource refAudioSourceCrash;
    public CanvasGroup refCanvasGroupGameOver;

    public CanvasGroup refCanvasLoveBar;

    public GameObject victoryScreen;
    public RectTransform victoryScreenRect;
    public CanvasGroup victoryScreenCanvas;

    public GameObject refTextHintMove;

    public Image refImageBlackCurtain;

    /// <summary>
    /// Love is kept from 0 to 100. UpdateLoveBarValue clamps it, and the bars show it as a fraction
    /// of their holder's width.
    /// </summary>
    [Range(0, 100)]
    public float loveValue;

    public RectTransform refLoveBar;
    public RectTransform refLoveBarTemp;

    public float curTimeObjective;

    /// <summary>
    /// Seconds the car must spend in the target zone before the objective answers. SetObjective
    /// overwrites it.
    /// </summary>
    public float timeObjective = 1.5f;
    public float curTimeObjectiveIncre;
    /// <summary>
    /// Seconds in the zone between each 2.5-point love reward.
    /// </summary>
    public float timeObjectiveIncre = 0.5f;
    public SpecialObjective currentSpecialObjective;
    public RectTransform refLoveBarHolder;
    public CanvasGroup refPanelUICanvasGroup;
    public CanvasGroup refPanelPortraitGaze;
    public bool victory;
    bool lookAway;

    public GameObject refIntroduction;
    public CanvasGroup refIntroductionCanvasGroup;
    public AudioSource refAudioSourceFirstLaunch;
    /// <summary>
    /// A value of 1 means the introduction is shown and time is frozen at start. Launch clears it,
    /// but the change is only stored on the next SaveGame.
    /// </summary>
    public int firstLaunch = 1;

    public int saveDialog;
    public int saveLevel;
    public float saveLove;
    /// <summary>
    /// When set, LoadSave skips PlayerPrefs and applies the save fields as set in the Inspector.
    /// </summary>
    public bool bypassLoad;

    public void SaveGame()
    {
        saveDialog = DialogManager.instance.currentDialogIndex;
        saveLevel = LevelManager.instance.levelIndex;
        saveLove = loveValue;
        PlayerPrefs.SetInt("saveDialog", saveDialog);
        PlayerPrefs.SetInt("saveLevel", saveLevel);
        PlayerPrefs.SetFloat("saveLove", saveLove);
        PlayerPrefs.SetInt("saveFirstLaunch", firstLaunch);
    }
    /// <summary>
    /// PlayerPrefs returns 0 for missing keys, so a fresh install starts at level 0 and dialog 0
    /// with no love. The first-launch flag falls back to 1 instead.
    /// </summary>
    public void LoadSave()
    {
        if (bypassLoad == false)
        {
            saveLevel = PlayerPrefs.GetInt("saveLevel");
            saveDialog = PlayerPrefs.GetInt("saveDialog");
            saveLove = PlayerPrefs.GetFloat("saveLove");
            firstLaunch = PlayerPrefs.GetInt("saveFirstLaunch", 1);
        }
        LevelManager.instance.SetLevel(saveLevel);
        DialogManager.instance.currentDialogIndex = saveDialog;
        loveValue = saveLove;
        UpdateLoveBar(true);
    }
    public void ResetSave()
    {
        PlayerPrefs.SetInt("saveDialog", 0);
        PlayerPrefs.SetInt("saveLevel", 0);
        PlayerPrefs.SetFloat("saveLove", 0);
        PlayerPrefs.SetInt("saveFirstLaunch", 1);
        // Reloading runs Awake again, which reads these defaults back through LoadSave.
        Reload();
    }

    void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        LoadSave();
        // The curtain starts opaque and fades out over one second after a 2.2 second delay.
        refImageBlackCurtain.color = refImageBlackCurtain.color.SetAlpha(1);
        refImageBlackCurtain.DOFade(0, 1).SetDelay(2.2f);
        // Both bars start collapsed to zero width. LoadSave's UpdateLoveBar call is a tween, so it
        // still grows them from zero to the loaded value.
        refLoveBarTemp.anchorMax = new Vector2(0, 1);
        refLoveBar.anchorMax = new Vector2(0, 1);
    }

    public void Start()
    {
        if (firstLaunch == 1)
        {
            refIntroduction.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    public void Launch()
    {
        refAudioSourceFirstLaunch.Play();
        firstLaunch = 0;
        Time.timeScale = 1f;
        refIntroductionCanvasGroup.DOFade(0, 3f).OnComplete(() =>
         {
             refIntroduction.SetActive(false);
         });
    }

    public void Update()
    {
        // Time counts only while the car is beyond the edge threshold, and curTimeObjective is not
        // reset on leaving. Time in the zone can therefore build up over separate visits. With the
        // defaults, about 2.5 love is added every half second, or about 5 before the 1.5 second
        // objective answers.
        if(currentSpecialObjective == SpecialObjective.HoldLeft)
        {
            // The car is clamped to ±1.72, so the zone is the outer 0.27 units of the road.
            if (PlayerCar.instance.transform.position.x <= -1.45f)
            {
                curTimeObjectiveIncre += Time.deltaTime;
                if (curTimeObjectiveIncre > timeObjectiveIncre)
                {
                    curTimeObjectiveIncre = 0;
                    UpdateLoveBarValue(2.5f);
                }
                curTimeObjective += Time.deltaTime;
                if (curTimeObjective > timeObjective)
                {
                    DialogManager.instance.AnswerQuestion(0);
                }
            }
        }
        else if (currentSpecialObjective == SpecialObjective.HoldRight)
        {
            if (PlayerCar.instance.transform.position.x >= 1.45f)
            {
                curTimeObjectiveIncre += Time.deltaTime;
                if (curTimeObjectiveIncre > timeObjectiveIncre)
                {
                    curTimeObjectiveIncre = 0;
                    UpdateLoveBarValue(2.5f);
                }
                curTimeObjective += Time.deltaTime;
                if (curTimeObjective > timeObjective)
                {
                    DialogManager.instance.AnswerQuestion(0);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Any scale other than 1 resets to 1. A 1.5 speed-up, or the 0 left by the
            // introduction or game over, is unpaused by the first press.
            if(Time.timeScale != 1f)
            {
                Time.timeScale = 1f;
            }
            else
            {
                Time.timeScale = 0f;
            }
        }
        // Key combinations held with C: S saves, R reloads, T resets the save, G toggles the car's
        // collider, and keypad keys change time scale in 0.5 steps or reset it.
        if (Input.GetKey(KeyCode.C))
        {
            if (Input.GetKeyDown(KeyCode.S))
            {
                SaveGame();
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                Reload();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                ResetSave();
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                PlayerCar.instance.GetComponent<BoxCollider2D>().enabled = !PlayerCar.instance.GetComponent<BoxCollider2D>().enabled;
            }
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                Time.timeScale += 0.5f;
            }
            if (Input.GetKeyDown(KeyCode.KeypadMinus))
            {
                Time.timeScale -= 0.5f;
            }
            if (Input.GetKeyDown(KeyCode.KeypadMultiply))
            {
                Time.timeScale = 1f;
            }
        }
    }

    /// <summary>
    /// Restarts the objective timer, but not the reward timer. The gaze and look-away objectives
    /// run as coroutines and finish on their own.
    /// </summary>
    public void SetObjective(SpecialObjective objective, float time = 1.5f)
    {
        currentSpecialObjective = objective;
        timeObjective = time;
        curTimeObjective = 0;
        if (currentSpecialObjective == SpecialObjective.HoldGaze)
        {
            StartCoroutine(routineHoldTheGaze());
        }
        else if (currentSpecialObjective == SpecialObjective.LookAway)
        {
            StartCoroutine(routineLookAway());
        }
    }

    public IEnumerator routineHoldTheGaze()
    {
        // Once a look-away objective has started, the gaze objective does nothing for the rest of
        // the scene.
        if (lookAway == false)
        {
            Sequence anim = DOTween.Sequence();
            // Triple speed makes the 5 second car move finish in about 1.7 seconds. The portrait
            // fade likewise starts after about 1.3 seconds.
            anim.timeScale = 3;
            anim.Append(PlayerCar.instance.transform.DOMoveY(3.4f, 5f));
            anim.Join(refLoveBarHolder.DOAnchorPosY(-423, 4f));
            anim.Join(refPanelUICanvasGroup.DOFade(0, 2f));
            anim.Join(refPanelPortraitGaze.DOFade(1, 1.5f).SetDelay(4f));
            anim.Play();
            yield return new WaitForSeconds(5);
            // Five points per second, so going from 40 to 100 takes 12 seconds. Then the collider
            // is turned off so nothing ends the game during the victory sequence.
            while (loveValue < 100f)
            {
                yield return new WaitForSeconds(1);
                UpdateLoveBarValue(5);
            }
            PlayerCar.instance.GetComponent<BoxCollider2D>().enabled = false;
            DialogManager.instance.NextDialog();
            Victory();
        }
    }

    public IEnumerator routineLookAway()
    {
        lookAway = true;
        refCanvasLoveBar.DOFade(0, 1);
        yield return new WaitForSeconds(5);
        PlayerCar.instance.GetComponent<BoxCollider2D>().enabled = false;
        DialogManager.instance.NextDialog();
        Victory();
    }

    /// <summary>
    /// Clamping can leave the value unchanged, for example adding 5 at 100. In that case no bar
    /// animation runs.
    /// </summary>
    public void UpdateLoveBarValue(float value)
    {
        float oldValue = loveValue;
        loveValue += value;
        loveValue = Mathf.Clamp(loveValue, 0, 100);
        if (loveValue != oldValue)
        {
            if (loveValue > oldValue)
            {
                UpdateLoveBar(true);
            }
            else
            {
                UpdateLoveBar(false);
            }

        }
    }

    /// <summary>
    /// Any running bar tweens are snapped to their end first, so a new tween starts from a settled
    /// width rather than fighting an older one. On a rise, the temp bar jumps ahead in 0.5 seconds
    /// and the main bar catches up after one second. On a fall, the main bar drops at once and the
    /// temp bar trails, leaving a visible gap for the changed amount. A love of 75 gives an anchor
    /// of 0.75.
    /// </summary>
    public void UpdateLoveBar(bool increase)
    {
        refLoveBarTemp.DOComplete();
        refLoveBar.DOComplete();
        if (increase)
        {
            refLoveBarTemp.DOAnchorMax(new Vector2(loveValue / 100, 1), 0.5f).SetEase(Ease.InOutQuad);
            refLoveBar.DOAnchorMax(new Vector2(loveValue / 100, 1), 1f).SetEase(Ease.InOutQuad).SetDelay(1).OnComplete(() =>
            {
                if (loveValue >= 100f)
                {
                }
            });
        }
        else
        {
            refLoveBar.DOAnchorMax(new Vector2(loveValue / 100, 1), 0.5f).SetEase(Ease.InOutQuad);
            refLoveBarTemp.DOAnchorMax(new Vector2(loveValue / 100, 1), 1f).SetEase(Ease.InOutQuad).SetDelay(1);
        }
    }

    public void GameOver()
    {
        refAudioSourceCrash.Play();
        refCanvasGroupGameOver.alpha = 0;
        // Time is frozen, so the fade uses unscaled time through SetUpdate(true). Otherwise it
        // would never advance.
        Time.timeScale = 0;
        gameOverScreen.SetActive(true);
        refCanvasGroupGameOver.DOFade(1, 2f).SetEase(Ease.InOutQuad).SetDelay(0.8f).SetUpdate(true);
    }

    public void Victory()
    {
        victory = true;
        Debug.Log("Victory");
        // The curtain is turned white and transparent so the ending fades to white rather than
        // black.
        refImageBlackCurtain.color = Color.white.SetAlpha(0);
        victoryScreenCanvas.alpha = 0f;
        victoryScreen.SetActive(true);
        refTextHintMove.SetActive(false);
        Sequence anim = DOTween.Sequence();
        // Portrait and love bar fade together over 3 seconds. The car then drives down off screen
        // over 12 seconds while the curtain fills in. Last, the victory screen fades in, holds for
        // 2 seconds and slides up.
        anim.Append(refPanelPortraitGaze.DOFade(0, 3f).SetEase(Ease.InOutSine));
        anim.Join(refCanvasLoveBar.DOFade(0, 3f).SetEase(Ease.InOutSine));
        anim.Append(PlayerCar.instance.transform.DOMoveY(-7, 12f).SetDelay(0.5f));
        anim.Join(refImageBlackCurtain.DOFade(1, 12f));

        anim.Append(victoryScreenCanvas.DOFade(1, 5f));
        anim.AppendInterval(2f);
        anim.Append(victoryScreenRect.DOAnchorPosY(1421, 3f));

        anim.Play();
    }

    public IEnumerator VictoryRoutine()
    {

        yield return null;
    }

    public void Reload()
    {
        // Time scale is global and survives a scene load. It is reset here so the reloaded scene
        // does not start paused.
        Time.timeScale = 1f;
        Application.LoadLevel(0);
    }
}
