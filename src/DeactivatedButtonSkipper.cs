/*
 * Rewires a UI Selectable's navigation so each direction leads to the first active neighbour that
 * also carries this component, skipping deactivated ones. Setup walks, for each of the four
 * directions, the chain of neighbours that Unity's Find lookups return from this Selectable and
 * subscribes Refresh to each chain member's OnStateChanged. Any member being enabled or disabled
 * therefore rewrites the navigation targets. Setup runs in Start when autoSetup is set; otherwise
 * it must be called by hand, once only, because a second call adds the same direction keys again
 * and Dictionary.Add throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeactivatedButtonSkipper : MonoBehaviour
{
    [SerializeField]
    private bool autoSetup = true;

    private Selectable mySelectable;
    private Dictionary<Direction, List<DeactivatedButtonSkipper>> selectablesChains
        = new Dictionary<Direction, List<DeactivatedButtonSkipper>>();
    private List<DeactivatedButtonSkipper> otherSkippers = new List<DeactivatedButtonSkipper>();

    public event Action OnStateChanged;


    protected void Start()
    {
        if (autoSetup)
        {
            this.Setup();
        }
    }

    public void Setup()
    {
        mySelectable = GetComponent<Selectable>();
        GatherSelectableChainInDirection(Direction.Up);
        GatherSelectableChainInDirection(Direction.Down);
        GatherSelectableChainInDirection(Direction.Left);
        GatherSelectableChainInDirection(Direction.Right);
        Refresh();
    }

    protected void OnDestroy()
    {
        // Skippers already destroyed compare equal to null in Unity and are passed over.
        foreach (var skipper in otherSkippers)
        {
            if (skipper != null)
                skipper.OnStateChanged -= this.Refresh;
        }
    }

    /// <summary>
    /// The walk stops at the first neighbour with no skipper, at this object, or at a skipper
    /// already in the chain, so a cycle of neighbours cannot loop forever.
    /// </summary>
    private void GatherSelectableChainInDirection(Direction dir)
    {
        List<DeactivatedButtonSkipper> chain = new List<DeactivatedButtonSkipper>();
        Selectable originSelectable = mySelectable;

        do
        {
            Selectable found = FindSelectableInDirection(originSelectable, dir);

            if (found != null)
            {
                var skipper = found.GetComponent<DeactivatedButtonSkipper>();
                if (skipper != null && skipper != this && !chain.Contains(skipper))
                {
                    chain.Add(skipper);
                    originSelectable = found;
                }
                else
                    originSelectable = null;
            }
            else
                originSelectable = null;
        }
        while (originSelectable != null);

        foreach (var skipper in chain)
        {
            skipper.OnStateChanged += this.Refresh;
            otherSkippers.Add(skipper);
        }

        selectablesChains.Add(dir, chain);
    }

    private void Refresh()
    {
        foreach (var keyValue in selectablesChains)
        {
            // Chain order is nearest first, so the first member active in the hierarchy is the
            // closest reachable target in that direction.
            DeactivatedButtonSkipper skipper = keyValue.Value.FirstOrDefault(t => t.gameObject.activeInHierarchy);

            if (skipper == null)
            {
                //no active selectable in chain, set to null
                SetSelectableInDirection(keyValue.Key, null);
                continue;
            }

            Selectable selectable = skipper.GetComponent<Selectable>();
            SetSelectableInDirection(keyValue.Key, selectable);
        }
    }

    private Selectable FindSelectableInDirection(Selectable originSelectable, Direction dir)
    {
        switch (dir)
        {
            case Direction.Up:
                return originSelectable.FindSelectableOnUp();

            case Direction.Down:
                return originSelectable.FindSelectableOnDown();

            case Direction.Left:
                return originSelectable.FindSelectableOnLeft();

            case Direction.Right:
                return originSelectable.FindSelectableOnRight();
        }

        return null;
    }

    private void SetSelectableInDirection(Direction dir, Selectable selectable)
    {
        // Navigation is a struct, so the copy is changed and then written back; editing the
        // returned value alone would change nothing.
        Navigation navigation = mySelectable.navigation;

        switch (dir)
        {
            case Direction.Up:
                navigation.selectOnUp = selectable;
                break;

            case Direction.Down:
                navigation.selectOnDown = selectable;
                break;

            case Direction.Left:
                navigation.selectOnLeft = selectable;
                break;

            case Direction.Right:
                navigation.selectOnRight = selectable;
                break;
        }

        mySelectable.navigation = navigation;
    }

    #region Notification callbacks
    void OnEnable()
    {
        // Enabling or disabling this object tells every skipper whose chains include it to
        // recompute its navigation.
        OnStateChanged?.Invoke();
    }

    void OnDisable()
    {
        OnStateChanged?.Invoke();
    }
    #endregion
}
