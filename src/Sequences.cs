/*
 * Builds a DOTween sequence that moves the target up to y 2 while rotating it, then squashes its Y
 * scale. A relative 4-unit X move spans the whole run from time 0, and the sequence plays 4 yo-yo
 * loops.
 */
using UnityEngine;
using DG.Tweening;


public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(0.2f, 1));

        // Here the duration is 2: the joined move and rotation take 1, and the appended scale
        // takes 1 more.
        float duration = mySequence.Duration(); // store sequence duration
        mySequence.Insert(0, target.DOMoveX(4, duration).SetRelative());

        mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
