/*
 * Shows a popup for one crate. The crate's representation is moved under a target transform, the
 * window fades in, the crate bounces up to full size, and then one button press opens it. Opening
 * plays the crate animation and waits for it. The crate is then opened, removed from the crate
 * manager and its reward passed to the redeemer, whose callback closes the window and runs the
 * caller's onComplete. The window is shown and hidden by scale, while its canvas group alpha is
 * faded separately.
 */
using System;
using BitStrap;
using DG.Tweening;
using PS.Games.CrateSystem;
using UnityEngine;
using UnityEngine.UI;

public class CrateOpenWindow : Singleton<CrateOpenWindow>
{
    [SerializeField]
    private Button button;

    private LootCrateInstanceRepresentation crateInstanceRepresentation;
    [SerializeField]
    private Transform targetTransform;

    private CanvasGroup myCanvasGroup;
    [SerializeField]
    private LootCrateManager crateManager;

    private void Start()
    {
        myCanvasGroup = GetComponent<CanvasGroup>();
        hide();
    }

    private void hide()
    {
        transform.localScale = Vector3.zero;
    }

    private void show()
    {
        transform.localScale = Vector3.one;
    }

    public void ShowForCrate(LootCrateInstanceRepresentation crate, Action onComplete)
    {
        // Drops listeners left from an earlier crate so a stale click cannot open the previous
        // one.
        button.onClick.RemoveAllListeners();
        show();

        crateInstanceRepresentation = crate;
        // Runs before SetParent so that only the old children under targetTransform are destroyed,
        // not the crate being placed there.
        clear();
        var crateAnimator = crateInstanceRepresentation.GetComponent<Animator>();
        crateAnimator.Rebind();
        crateInstanceRepresentation.StopAnimations();
        var crateInstanceTransform = crateInstanceRepresentation.transform;
        // The crate stays inactive while its transform is reset and its scale set to zero. It is
        // reactivated only once it is ready for the bounce-in.
        crateInstanceTransform.gameObject.SetActive(false);
        crateInstanceTransform.SetParent(targetTransform);
        crateInstanceTransform.localScale = Vector3.one;
        crateInstanceTransform.localPosition = Vector3.zero;
        crateInstanceTransform.localEulerAngles = Vector3.zero;
        myCanvasGroup.alpha = 0;
        crateInstanceTransform.localScale = Vector3.zero;
        crateInstanceTransform.gameObject.SetActive(true);

        myCanvasGroup.DOFade(1, 1).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            crateInstanceTransform.DOScale(Vector3.one, 1).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                UnityEngine.Events.UnityAction buttonListener = () => { };
                // Assigned after its declaration so the lambda can refer to itself and remove
                // itself after the first click.
                buttonListener = () =>
                {
                    startOpenCrate(crateAnimator, onComplete);
                    button.onClick.RemoveListener(buttonListener);
                };
                button.onClick.AddListener(buttonListener);
            });
        });
    }

    public void Close()
    {
        myCanvasGroup.DOFade(0, 0.5f).SetEase(Ease.InOutExpo).OnComplete(hide);
    }

    private void startOpenCrate(Animator animator, Action onComplete)
    {
        crateInstanceRepresentation.PlayOpenAnimation();
        DOVirtual.DelayedCall(0.5f, () =>
        {
            // The delay is the number of clips on layer 0 plus one second, counted after the
            // half-second delay. With one clip, the reward opens 2.5 seconds after the click.
            DOVirtual.DelayedCall(animator.GetCurrentAnimatorClipInfo(0).Length + 1, () =>
            {
                var instance = crateInstanceRepresentation.InstanceToRepresent;
                var reward = instance.Open();
                crateManager.RemoveCrate(instance);
                var rewardRedeemerController = GameObjectSingleton<RewardRedeemerController>.Instance;
                GameAnalyticsHelper.ItemType = "crate_reward";
                rewardRedeemerController.RedeemBundle(reward, bundle =>
                {
                    Close();
                    onComplete?.Invoke();
                });
            });
        });
    }

    private void clear()
    {
        foreach (Transform child in targetTransform)
        {
            Destroy(child.gameObject);
        }
    }
}
