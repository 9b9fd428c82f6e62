/*
 * Debounces graph rescans: each ScheduleRefresh call cancels any pending scan and scans the
 * AstarPath on this object 0.1 seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class AStarBaseRescanner : MonoBehaviour {
    AstarPath astar;
    bool refreshing = false;
    Tween tween;
    void Awake() {
        astar = GetComponent<AstarPath>();    
    }
    void OnDestroy() {
        tween?.Kill();    
    }

    public void ScheduleRefresh() {
        tween?.Kill();
        tween = DOVirtual.DelayedCall(0.1f, () => astar.Scan());
    }
}
