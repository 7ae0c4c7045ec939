using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton set in Awake. Shows one dialog at a time, and the one timer coroutine is kept in
/// curRoutineDialog.
/// </summary>
public class DialogManager : MonoBehaviour
{
    public static DialogManager instance;

    public int currentDialogIndex;
    public DialogGroup dialogGroup;
    public Dialog currentDialog;

    public CanvasGroup refCanvasGroup;
    public Text refText;
    public Image refImageFace;
    public Image refImageFaceLight;
    public UIButtonAnswer[] refUIButtonsAnswer;

    public IEnumerator curRoutineDialog;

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

        // Checks the group index, not newDialog, so even an option's follow-up is refused once the
        // index has passed the end.
        if(currentDialogIndex >= dialogGroup.dialogs.Length)
        {
            Debug.Log("No More Dialog");
            return;
        }

        // Stopping the previous timer keeps it from hiding or advancing the new dialog.
        if (curRoutineDialog != null)
        {
            StopCoroutine(curRoutineDialog);
        }

        currentDialog = newDialog;

        if (currentDialog.saveGame)
        {
            ManagerGame.instance.SaveGame();
        }

        // SetLevel can call SetDialog itself when the theme changes.
        if(newDialog.curLevelID >= 0) LevelManager.instance.SetLevel(newDialog.curLevelID);

        refText.text = currentDialog.text;
        if(currentDialog.face != null)
        {
            refImageFace.sprite = currentDialog.face.baseSprite;
            refImageFaceLight.sprite = currentDialog.face.lightSprite;
        }


        HideOptions();
        // Buttons show only when there are options and no special objective. Options beyond the
        // button count get no button.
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
        yield return new WaitForSeconds(currentDialog.timerText);

        HideDialog();

        // noAnswerOption.dialog must not be null, and empty text means no follow-up. After
        // SetDialog, currentDialog is the follow-up, so the steps below read its fields.
        if(currentDialog.noAnswerOption.dialog.text != string.Empty)
        {
            SetDialog(currentDialog.noAnswerOption.dialog);
        }

        if (currentDialog.faceAfterDialog != null)
        {
            refImageFace.sprite = currentDialog.faceAfterDialog.baseSprite;
            refImageFaceLight.sprite = currentDialog.faceAfterDialog.lightSprite;
        }

        if (currentDialog.nextLevelID >= 0) LevelManager.instance.SetLevel(currentDialog.nextLevelID);

        yield return new WaitForSeconds(currentDialog.timerBeforeNextDialog);

        // Advances the group index whichever option dialog was shown.
        NextDialog();
    }

    public void NextDialog()
    {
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
        // optionActivated blocks answers once the timer has hidden the dialog. answerId must index
        // dialogOptions.
        if (currentDialog.dialogOptions.Length > 0 && optionActivated)
        {
            HideOptions();
            HideDialog();

            DialogOption dialogOption = currentDialog.dialogOptions[answerId];

            yield return new WaitForSeconds(dialogOption.delayBeforeAnswer);

            ManagerGame.instance.UpdateLoveBarValue(dialogOption.barValue);

            // The timer keeps running through the answer delay and is stopped only here.
            StopCoroutine(curRoutineDialog);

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
