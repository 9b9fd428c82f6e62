/*
 * Turns a world click into an activation each frame. The click position is raycast in 2D, and the
 * hit collider's IActivatable is activated if it is ready. When the same object carries an ICost,
 * the parts balance is checked first. Too little calls NotEnoughResources and nothing is
 * activated. Otherwise the cost is charged, and any parts spent are reported to analytics as a
 * sink.
 */
using UnityEngine;

public class ActivatablesActivator : MonoBehaviour
{
    private WorldMouseClicker mouseClicker;

    private void Start()
    {
        mouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
    }

    private void Update()
    {
        if(!mouseClicker.TryGetWorldPosition(out Vector3 pos, ClickerInputType.Any))
            return;

        activate(pos);
    }

    private void activate(Vector3 pos)
    {
        // A ray with zero direction returns the collider that overlaps the point itself.
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
        Collider2D c = hit.collider;

        if (c == null)
            return;

        IActivatable activatable = c.GetComponent<IActivatable>();
        if (activatable == null)
            return;

        if (!activatable.IsReady)
            return;

        ICost cost = c.GetComponent<ICost>();
        if (cost != null && !(activatable is EventBasedActivatable { ReadyToActivate: false }))
        {
            // SufficientFunds compares parts only, while ReduceAmount takes the food and tool
            // fields as well.
            var amountToReduce = cost.Cost;
            if (!GameBalance.Instance.SufficientFunds(amountToReduce))
            {
                activatable.NotEnoughResources();
                return;
            }

            // The cost is charged before the Activate that works it; a click that only arms an
            // EventBasedActivatable (not yet ReadyToActivate) is charged nothing.
            var reducedAmount = GameBalance.Instance.ReduceAmount(amountToReduce);

            if (reducedAmount.Parts > 0)
            {
                GameAnalyticsHelper.Resource(GAResourceFlowType.Sink, "parts", reducedAmount.Parts,
                    "activatable", activatable.Identifier);
            }
        }

        activatable.Activate();
    }
}
