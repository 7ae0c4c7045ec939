/*
 * Serializable data for one dialog line and its answers; each option holds its own Dialog, so
 * whole dialog trees are authored inline.
 */
using UnityEngine;

[System.Serializable]
public class Dialog
{
    [TextArea]
    public string text;
    public DialogOption[] dialogOptions;
    public DialogOption noAnswerOption;
    public CharacterExpression face;
    public CharacterExpression faceAfterDialog;
    public bool saveGame;
    public SpecialObjective specialObjective;
    public float timerText = 5;
    public float timerBeforeNextDialog = 2;
    /// <summary>
    /// Level IDs below zero mean no level change.
    /// </summary>
    public int nextLevelID = -1;
    public int curLevelID = -1;
}

[System.Serializable]
public class DialogOption
{
    public string buttonText;
    public int barValue;
    public Dialog dialog;
    public float delayBeforeAnswer = 1;
}
