/*
 * Serializable level description: obstacle prefabs with x spawn ranges, a theme, and the min and
 * max seconds between obstacles.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public Obstacle[] obstacles;
    public LevelTheme levelTheme;
    public string note = string.Empty;

    public Vector2 timeSpawnRange = new Vector2(1, 2);
}

[System.Serializable]
public class Obstacle
{
    public GameObject prefabObstacle;
    public Vector2[] spawnPoints;
}
