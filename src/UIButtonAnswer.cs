/*
 * Answer button that shows an option's text and passes its fixed answerId to DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonAnswer : MonoBehaviour
{
    public DialogManager refDialogManager;
    public int answerId;
    public Text refText;
    public void ButtonPressed()
    {
        refDialogManager.AnswerQuestion(answerId);
    }
    public void SetText(DialogOption dialogOption)
    {
        refText.text = dialogOption.buttonText;
    }
}
