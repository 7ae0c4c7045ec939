/*
 * Spawns a scrolling world from the current level: each frame it advances random timers to drop
 * obstacles and side elements at this object's position, and stacks a new road 10 units above once
 * the last one sits low enough. SetLevel switches the active LevelData by ID and hands its theme's
 * dialog group to DialogManager. On a theme change it restarts dialog from that group's first
 * entry, spawns a tunnel and swaps the post-processing profile after a delay. The two managers
 * reach each other through static instances set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using static ExtensionMethods;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Copied from levelGroup in Awake; SetLevel indexes this array, so level IDs are positions in
    /// it.
    /// </summary>
    public LevelData[] levelDatas;
    public LevelGroup levelGroup;
    [HideInInspector]
    public LevelData level;
    [HideInInspector]
    public int levelIndex;

    public static LevelManager instance;
    public PostProcessingBehaviour refPPBehavior;
    public GameObject prefabTunnel;

    public float generalSpeed = 3;
    public float offsetRoad = 7;

    /// <summary>
    /// Targets for the next spawns; each is redrawn from its range after a spawn, and the first
    /// ones are 1 second.
    /// </summary>
    private float timeSpawnObstacle = 1;
    private float timeSpawnSideElement = 1;

    private float curTimeSpawnObstacle = 0;
    private float curTimeSpawnSideElement = 0;

    /// <summary>
    /// Obstacle timing holds until this exceeds timeInitialWait; with defaults the first obstacle
    /// comes about 4 seconds in, 3 s of wait plus the 1 s first interval.
    /// </summary>
    public float curTimeInitialWait;
    public float timeInitialWait = 3;

    public GameObject lastRoad;

    void Awake()
    {
        instance = this;
        levelDatas = levelGroup.levelDatas;
    }

    void Start()
    {
        refPPBehavior.profile = level.levelTheme.postProcessingProfile;
    }

    void Update()
    {
        // Levels without obstacles skip both obstacle spawning and the initial wait.
        if(level.obstacles.Length > 0)
        {
            if (curTimeInitialWait > timeInitialWait)
            {
                curTimeSpawnObstacle += Time.deltaTime;
            }
            else
            {
                curTimeInitialWait += Time.deltaTime;
            }

            if (curTimeSpawnObstacle > timeSpawnObstacle)
            {
                timeSpawnObstacle = Random.Range(level.timeSpawnRange.x, level.timeSpawnRange.y);
                curTimeSpawnObstacle = 0;

                var obstacleRandom = level.obstacles[Random.Range(0, level.obstacles.Length)];
                // A spawn point's x and y are the lower and upper bounds of the x offset; e.g.
                // (-2, 2) places the obstacle up to 2 units either side of this object.
                var positions = obstacleRandom.spawnPoints[Random.Range(0, obstacleRandom.spawnPoints.Length)];
                float targetPosition = Random.Range(positions.x, positions.y);
                Instantiate(obstacleRandom.prefabObstacle, transform.position + new Vector3(targetPosition, 0, 0), Quaternion.identity);
            }
        }

        if (level.levelTheme.sideElements.Length > 0)
        {
            curTimeSpawnSideElement += Time.deltaTime;

            if (curTimeSpawnSideElement > timeSpawnSideElement)
            {
                timeSpawnSideElement = Random.Range(level.levelTheme.timeSpawnRangeSideElement.x, level.levelTheme.timeSpawnRangeSideElement.y);
                curTimeSpawnSideElement = 0;
                Instantiate(level.levelTheme.sideElements[Random.Range(0, level.levelTheme.sideElements.Length)], transform.position + new Vector3(0, 2, 0), Quaternion.identity);
            }
        }

        // A road spawns when none exists or the last one's y is at or below this y + 10 -
        // offsetRoad; with the default 7 that is 3 units above, while new roads appear 10 above.
        if (lastRoad == null || lastRoad.transform.position.y <= transform.position.y + 10 - offsetRoad)
        {
            float offsetZ = 0.0001f;
            // SetPositionAxis without add replaces z with 0.0001 rather than offsetting it.
            lastRoad = Instantiate(level.levelTheme.roads[Random.Range(0, level.levelTheme.roads.Length)], transform.position.SetPositionAxis(Axis.z, offsetZ) + new Vector3(0, 10, 0), Quaternion.identity);
        }


    }

    public void SetLevel(int index)
    {
        // The old index is kept only to compare themes.
        int oldIndex = levelIndex;
        levelIndex = index;
        level = levelDatas[levelIndex];
        // The dialog group is replaced on every call, even for the same theme; the dialog index is
        // reset only on a theme change.
        DialogManager.instance.dialogGroup = level.levelTheme.dialogGroup;

        if (levelDatas[oldIndex].levelTheme != levelDatas[levelIndex].levelTheme)
        {
            DialogManager.instance.currentDialogIndex = 0;
            Instantiate(prefabTunnel, new Vector3(0,  11, -3.15f), Quaternion.identity);
            DialogManager.instance.SetDialog(DialogManager.instance.dialogGroup.dialogs[0]);
            // The profile swap waits 3.5 s and reads level when the wait ends, so a later SetLevel
            // in between decides the profile.
            StartCoroutine(routinePPUpdate());
        }
    }

    public IEnumerator routinePPUpdate()
    {
        yield return new WaitForSeconds(3.5f);
        refPPBehavior.profile = level.levelTheme.postProcessingProfile;
    }
}
