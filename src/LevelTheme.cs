/*
 * Theme asset: road and side-element prefabs, the dialog group and post-processing profile to
 * switch to, and side-element spawn timing.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

[CreateAssetMenu(fileName = "LevelTheme", menuName = "LevelTheme", order = 1)]
public class LevelTheme : ScriptableObject
{
    public GameObject[] roads;
    public GameObject[] sideElements;
    public DialogGroup dialogGroup;

    public PostProcessingProfile postProcessingProfile;

    public Vector2 timeSpawnRangeSideElement = new Vector2(1, 3);
}
