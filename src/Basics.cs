/*
 * Starts two endless yo-yo tweens on Start that shift cubeA and cubeB by (-2, 2, 0) over one
 * second and back.
 */
using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    void Start()
    {
        DOTween.Init(recycleAllByDefault: false, useSafeMode: true, logBehaviour: LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Same motion as cubeA, built through the generic getter and setter overload instead of
        // the DOMove shortcut.
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
                    .SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
