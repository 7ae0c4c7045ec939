/*
 * Asset pairing a base sprite with a light sprite that DialogManager assigns together to the face
 * images.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterExpression", menuName = "CharacterExpression", order = 1)]
public class CharacterExpression : ScriptableObject
{
    public Sprite baseSprite;
    public Sprite lightSprite;
}
