/*
 * Steers the player's car toward the pointer's x position while the mouse button is held, and
 * tilts its sprites by how fast it moves sideways. Any trigger contact with its collider ends the
 * game through ManagerGame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerCar : MonoBehaviour
{
    [System.Serializable]
    public struct RotatedElement
    {
        public Transform graph;
        public float velocityFactor;
        public float rotationMax;
    }

    public RotatedElement[] rotatedElements;
    public float speed = 5f;
    public float velocityX;
    public float velocityFactor = 3;
    public float rotationMax = 8;
    public static PlayerCar instance;
    public bool controlled;
    public float xLimit = 1.72f;
    public GameObject HintUI;
    float finalPosition;
    public ParticleSystem[] refPartTrails;
    public float emitTrails = 0.5f;
    
    void Awake()
    {
        instance = this;
    }
    void Update()
    {
        Vector3 originalPosition = transform.position;
        // Steering starts only on a press that is not over UI and with no UI element selected. A
        // release anywhere stops it.
        if (Input.GetMouseButtonDown(0) && EventSystem.current.IsPointerOverGameObject() == false && EventSystem.current.currentSelectedGameObject == null)
        {
            controlled = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            controlled = false;
        }
        if (controlled == true)
        {
            finalPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            // The target stays where it was last set after release, so the car keeps gliding
            // toward it.
            finalPosition = Mathf.Clamp(finalPosition, -xLimit, xLimit);

            HintUI.SetActive(false);
        }
        else
        {
            if(ManagerGame.instance.victory == false)
            {
                HintUI.SetActive(true);
            }
        }
        // Moves a fraction of the remaining distance each frame. At 60 fps and speed 5, that is
        // about 8%, which eases the car in.
        transform.position = Vector3.Lerp(transform.position, transform.position.SetPositionAxis(ExtensionMethods.Axis.x, finalPosition), Time.deltaTime * speed);
        // Old minus new x, so the value is positive when moving left.
        velocityX = originalPosition.x - transform.position.x;

        foreach (RotatedElement element in rotatedElements)
        {
            Transform graph = element.graph;
            if (velocityX > 0)
            {
                // Mathf.Lerp clamps its factor, so tilt reaches rotationMax once the per-frame
                // shift equals velocityFactor. For example, a shift of 0.05 with a factor of 0.1
                // gives half of rotationMax.
                graph.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0, element.rotationMax, Mathf.Abs(velocityX) / element.velocityFactor));
            }
            else
            {
                graph.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0, -element.rotationMax, Mathf.Abs(velocityX) / element.velocityFactor));
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        ManagerGame.instance.GameOver();
    }

}
