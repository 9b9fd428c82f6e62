/*
 * Credits panel that starts collapsed after base setup and collapses again when the back button is
 * handled.
 */
using UnityEngine;

public class CreditsMenu : AbstractExpandablePanelWithBackground
{
    protected override void Start() {
        base.Start();
        ForceState(false);
    }

    public void ForceState(bool state) {
        SetPanelExpanded(state);
    }
    public void HandleBackButton() {
        ForceState(false);
    }
}
