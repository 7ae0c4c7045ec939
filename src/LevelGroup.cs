/*
 * Asset holding the ordered level list that LevelManager copies and indexes by ID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelGroup", menuName = "LevelGroup", order = 1)]
public class LevelGroup : ScriptableObject
{
    public LevelData[] levelDatas;
}
