/*
 * Road element that gives itself a random tint from a color list.
 */
using UnityEngine;

public class RE_Car : RoadElement
{
    public SpriteRenderer refSprite;
    public Color[] colors;

    protected override void Start()
    {
        base.Start();
        refSprite.color = colors[Random.Range(0, colors.Length)];
    }
}
