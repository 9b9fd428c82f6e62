/*
 * When the event system selects this button while a joystick is in use, asks the parent
 * MetaTreePanel to snap to the button's node; mouse selection and nodes outside a tree panel do
 * nothing.
 */
using UnityEngine;

public class MetaTreeNodeButton : MonoBehaviour, UnityEngine.EventSystems.ISelectHandler {
    private InputInformation inputInformation;

    private MetaTreePanel metaTreePanel;
    private MetaTreeNode node;

    private void Awake() {
        node = GetComponentInParent<MetaTreeNode>();
        metaTreePanel = GetComponentInParent<MetaTreePanel>();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData) {
        if (inputInformation.UsingJoystick && metaTreePanel != null) {
            metaTreePanel.SnapToNode(node, 0);
        }
    }
}
