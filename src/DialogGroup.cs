/*
 * Asset holding the ordered dialog list that DialogManager steps through by index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DialogGroup", menuName = "DialogGroup", order = 1)]
public class DialogGroup : ScriptableObject
{
    public Dialog[] dialogs;
}
