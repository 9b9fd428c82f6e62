/*
 * Fades dirt sprites in and out behind the truck while it drives on dirt fast enough. Update
 * measures the truck's x speed each frame, then fades one side's sprite in or both sprites out.
 * The showingDirt flag makes each fade start only once per change. The component runs only outside
 * the Game GUI state, through a state-change subscription made in Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class BusDirtSpawner : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer leftDirt;
    [SerializeField]
    private SpriteRenderer rightDirt;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float speedThreshhold;
    [SerializeField]
    private Transform startPoint;
    [SerializeField]
    private Transform truckTrans;
    [SerializeField]
    private float fadeDuration = .5f;

    private Vector3 oldPosition;
    private Transform myTransform;
    private bool showingDirt;

    /// <summary>
    /// On dirt means to the right of startPoint on x.
    /// </summary>
    private bool IsOnDirt => myTransform.position.x > startPoint.position.x;
    private bool IsMovingFastEnough => Mathf.Abs(speed) >= speedThreshhold;
    /// <summary>
    /// Zero or negative speed selects the right-hand sprite, and positive speed the left.
    /// </summary>
    private bool IsMovingRight => speed <= 0;
    
    
    // Start is called before the first frame update
    void Start() {
        myTransform = transform;
        GameObjectSingleton<GUIStateManager>.Instance.OnStateChange += InstanceOnOnStateChange;
    }

    private void OnDestroy() {
        GameObjectSingleton<GUIStateManager>.Instance.OnStateChange -= InstanceOnOnStateChange;
    }

    private void InstanceOnOnStateChange(GUIState state) {
        // Disabling stops Update, so no new fades start while the Game state is active.
        this.enabled = state != GUIState.Game;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 position = truckTrans.position;
        // The x speed in units per second × 100, the same at any frame rate. For example, 0.05
        // moved with deltaTime 0.02 gives 250. The first frame measures from the origin.
        speed = (position.x - oldPosition.x) / Time.deltaTime * 100f;

        oldPosition = position;
        if (IsOnDirt && IsMovingFastEnough && showingDirt == false) {
            // Killing running tweens first keeps a pending fade-out's OnComplete from deactivating
            // a sprite that is just being shown.
            rightDirt.DOKill();
            leftDirt.DOKill();
            rightDirt.DOFade(1,fadeDuration);
            leftDirt.DOFade(1,fadeDuration);
            rightDirt.gameObject.SetActive(IsMovingRight);
            leftDirt.gameObject.SetActive(!IsMovingRight);

            showingDirt = true;
        } else if (IsOnDirt == false || IsMovingFastEnough == false) {
            if (showingDirt) {
                rightDirt.DOKill();
                leftDirt.DOKill();
                rightDirt.DOFade(0, fadeDuration).OnComplete(() => rightDirt.gameObject.SetActive(false));
                leftDirt.DOFade(0, fadeDuration).OnComplete(() => leftDirt.gameObject.SetActive(false));
                showingDirt = false;  
            }
        }
    }
}
