/*
 * Blinks a hint text forever, fading out and back in once per second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHint : MonoBehaviour
{
    public Text refText;



    void Start()
    {
        Sequence anim = DOTween.Sequence();
        anim.Append(refText.DOFade(0, 0.5f));
        anim.Append(refText.DOFade(1, 0.5f));
        // A loop count of -1 makes the sequence repeat without end.
        anim.SetLoops(-1);
        anim.Play();
    }
}
