/*
 * Adds itself to the base navigation's InputBlockers while the panel on the same object is
 * expanded, and closes all base panels when the panel opens. Its state is applied once at Start
 * and then follows OnOpenStateChanged.
 */
using UnityEngine;

public class DisableBaseControllerWhileOpen : MonoBehaviour
{
    private ControllerBaseNavigation navigation;

    private AbstractExpandablePanel expandablePanel;

    private void Start() {
        expandablePanel = GetComponent<AbstractExpandablePanel>();

        if (expandablePanel == null) {
            return;
        }

        navigation = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ControllerBaseNavigation>();
        expandablePanel.OnOpenStateChanged += OnStateChanged;

        OnStateChanged(expandablePanel.IsExpanded);
    }

    private void OnDestroy() {
        if (navigation != null) {
            // Removing itself on destroy keeps a destroyed panel from blocking base navigation for
            // good.
            navigation.InputBlockers.Remove(this);
        }
        if (expandablePanel != null) {
            expandablePanel.OnOpenStateChanged -= OnStateChanged;
        }
    }

    private void OnStateChanged(bool openState) {
        if (openState) {
            navigation.InputBlockers.Add(this);
            //close base buttons if panels opened
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CloseAllBasePanelsButton>().HandlePress();

        } else {
            navigation.InputBlockers.Remove(this);
        }
    }
}
