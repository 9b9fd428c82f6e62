/*
 * Base for components that size a RectTransform from the building height. In play mode, Awake runs
 * the subclass's ApplySize once and then removes the component. Outside play mode, ApplySize runs
 * on every Update, so changes show up live in the editor.
 */
using UnityEngine;

public abstract class AbstractBuildingSizeApplier : MonoBehaviour {
    protected RectTransform rectTransform;

    protected abstract void ApplySize();

    protected virtual void Awake() {
        // Assigned before the play-mode check so that editor-time Update calls also have it.
        rectTransform = GetComponent<RectTransform>();

        if (!Application.isPlaying) {
            return;
        }

        ApplySize();

        Destroy(this);
    }

    protected virtual void Update() {
        if (Application.isPlaying) {
            return;
        }
        ApplySize();
    }

    /// <summary>
    /// A positive EditorNestedPrefab override in a parent wins, then a parent
    /// BuildingHeightController, else 0.
    /// </summary>
    protected float GetBuildingHeight() {
        EditorNestedPrefab editorNestedPrefab = GetComponentInParent<EditorNestedPrefab>();
        if (editorNestedPrefab != null && editorNestedPrefab.BuildingHeightOverride > 0) {
            return editorNestedPrefab.BuildingHeightOverride;
        }
        
        BuildingHeightController buildingHeightController = GetComponentInParent<BuildingHeightController>();
        if (buildingHeightController != null) {
            return buildingHeightController.BuildingHeight;
        }

        return 0;
    }
}
