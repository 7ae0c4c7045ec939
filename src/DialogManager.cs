/*
 * Runs the dialog sequence on a UI canvas: SetDialog shows a dialog's text, face and answer
 * buttons, fades the canvas in and starts a timer coroutine. If the timer runs out first, the
 * dialog fades out, its no-answer follow-up is shown when that has text, and after a further pause
 * the next dialog in dialogGroup is shown. An answer instead stops the timer, waits, updates the
 * love bar and shows the chosen option's dialog. currentDialog, curRoutineDialog and
 * optionActivated are shared by these paths, and LevelManager may replace dialogGroup and reset
 * currentDialogIndex through the static instance.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    public static DialogManager instance;

    /// <summary>
    /// Position in dialogGroup.dialogs; once it reaches the array length SetDialog shows nothing
    /// more.
    /// </summary>
    public int currentDialogIndex;
    public DialogGroup dialogGroup;
    public Dialog currentDialog;

    public CanvasGroup refCanvasGroup;
    public Text refText;
    public Image refImageFace;
    public Image refImageFaceLight;
    public UIButtonAnswer[] refUIButtonsAnswer;

    /// <summary>
    /// Holds the running timer so a new dialog or an answer can stop it.
    /// </summary>
    public IEnumerator curRoutineDialog;

    /// <summary>
    /// True from SetDialog until HideDialog; answers arriving while it is false are ignored.
    /// </summary>
    private bool optionActivated = true;

    void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        SetDialog(dialogGroup.dialogs[currentDialogIndex]);
    }

    public void SetDialog(Dialog newDialog)
    {
        optionActivated = true;

        // The guard tests the group index, not newDialog, so option and follow-up dialogs are
        // refused too once the group has ended; e.g. with 3 dialogs and index 3 nothing is shown.
        if(currentDialogIndex >= dialogGroup.dialogs.Length)
        {
            Debug.Log("No More Dialog");
            return;
        }

        // Stops the previous timer so only one dialog's timeout runs.
        if (curRoutineDialog != null)
        {
            StopCoroutine(curRoutineDialog);
        }

        currentDialog = newDialog;

        if (currentDialog.saveGame)
        {
            ManagerGame.instance.SaveGame();
        }

        // SetLevel can call SetDialog itself when the theme changes. That call has then shown the
        // new group's first dialog and started its timer, so this one stops here.
        if(newDialog.curLevelID >= 0) LevelManager.instance.SetLevel(newDialog.curLevelID);
        if (currentDialog != newDialog) return;

        refText.text = currentDialog.text;
        if(currentDialog.face != null)
        {
            refImageFace.sprite = currentDialog.face.baseSprite;
            refImageFaceLight.sprite = currentDialog.face.lightSprite;
        }


        // All buttons are hidden first and only the first N are re-shown; with 2 options and 4
        // buttons, buttons 0 and 1 appear, and options beyond the button count never appear. No
        // buttons appear while a special objective is set.
        HideOptions();
        if (currentDialog.dialogOptions.Length > 0 && currentDialog.specialObjective == SpecialObjective.None)
        {
            int index = 0;
            foreach (var item in refUIButtonsAnswer)
            {
                if(index < currentDialog.dialogOptions.Length)
                {
                    item.gameObject.SetActive(true);
                    item.SetText(currentDialog.dialogOptions[index]);
                }

                index++;
            }
        }

        ManagerGame.instance.SetObjective(currentDialog.specialObjective);

        refCanvasGroup.DOFade(1, 1).SetEase(Ease.InCubic);

        StartCoroutine(curRoutineDialog = routineDialog());
    }
    public IEnumerator routineDialog()
    {
        // Kept locally because currentDialog changes if another dialog is set during the waits.
        Dialog dialog = currentDialog;
        yield return new WaitForSeconds(dialog.timerText);

        HideDialog();

        // noAnswerOption.dialog must not be null, and empty text means no follow-up. The follow-up
        // runs its own timer; the steps below still apply this dialog's fields.
        if(dialog.noAnswerOption.dialog.text != string.Empty)
        {
            SetDialog(dialog.noAnswerOption.dialog);
        }

        if (dialog.faceAfterDialog != null)
        {
            refImageFace.sprite = dialog.faceAfterDialog.baseSprite;
            refImageFaceLight.sprite = dialog.faceAfterDialog.lightSprite;
        }

        if (dialog.nextLevelID >= 0) LevelManager.instance.SetLevel(dialog.nextLevelID);

        yield return new WaitForSeconds(dialog.timerBeforeNextDialog);

        NextDialog();
    }

    public void NextDialog()
    {
        // The index advances even past the end, after which SetDialog returns early.
        currentDialogIndex++;

        if(currentDialogIndex < dialogGroup.dialogs.Length)
        {
            SetDialog(dialogGroup.dialogs[currentDialogIndex]);
        }
    }

    public void HideDialog()
    {
        optionActivated = false;

        refCanvasGroup.DOFade(0, 1).SetEase(Ease.InCubic);
    }

    public void AnswerQuestion(int answerId)
    {
        StartCoroutine(RoutineAnswerQuestion(answerId));
    }

    public IEnumerator RoutineAnswerQuestion(int answerId)
    {
        // answerId indexes dialogOptions directly, so it must be below its length.
        if (currentDialog.dialogOptions.Length > 0 && optionActivated)
        {
            HideOptions();
            // HideDialog clears optionActivated, so further clicks during the delay are ignored.
            HideDialog();

            DialogOption dialogOption = currentDialog.dialogOptions[answerId];

            // The timer is stopped before the answer's delay, so its no-answer path can't run.
            StopCoroutine(curRoutineDialog);

            yield return new WaitForSeconds(dialogOption.delayBeforeAnswer);

            ManagerGame.instance.UpdateLoveBarValue(dialogOption.barValue);

            SetDialog(dialogOption.dialog);
        }
    }

    public void HideOptions()
    {
        foreach (var item in refUIButtonsAnswer)
        {
            item.gameObject.SetActive(false);
        }
    }
}
