/*
 * Roadside decoration that sets its alpha and may randomly mirror itself to the opposite side of
 * the road.
 */
using UnityEngine;

public class RE_RoadDeco : RoadElement
{
    public SpriteRenderer refSpriteRenderer;
    public Transform refTransform;
    public bool canFlip = true;
    public float alpha = 1f;

    public void Awake()
    {
        refSpriteRenderer.color = refSpriteRenderer.color.SetAlpha(alpha);
        // Integer Range gives 0 to 99, so the flip happens in 49 of 100 cases.
        if (canFlip && Random.Range(0, 100) > 50)
        {
            refSpriteRenderer.flipX = true;
            // Negating local x moves the sprite to the other side along with the flip.
            refTransform.localPosition = refTransform.localPosition.SetPositionAxis(ExtensionMethods.Axis.x, refTransform.localPosition.x * -1);
        }
    }
}
