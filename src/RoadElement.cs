/*
 * Scrolls an object downward at the level's general speed plus its own, and destroys it once it
 * passes below destroyPosition.
 */
using UnityEngine;

public class RoadElement : MonoBehaviour
{
    public float speed;
    public Vector2 randomSpeed = Vector2.zero;
    public float destroyPosition = -10f;
    protected virtual void Start()
    {
        // The default zero vector leaves speed unchanged.
        speed += Random.Range(randomSpeed.x, randomSpeed.y);
    }

    void LateUpdate()
    {
        transform.position += new Vector3(0, -1, 0) * (LevelManager.instance.generalSpeed + speed) * Time.deltaTime;
        if (transform.position.y < destroyPosition)
        {
            Destroy(gameObject);
        }
    }
}
