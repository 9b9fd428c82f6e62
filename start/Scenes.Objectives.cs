using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The objectives of the mission day: the system that runs the list a mission sets, the
        // mission screen's objective panel with its compact list of entries (shown in the game
        // states, so it lists what the wave set as it started), and the full overview.
        static partial void GameObjectives(GameObject camera, RectTransform canvas)
        {
            var system = new GameObject("Objective System").AddComponent<MissionBasedObjectiveSysten>();
            var entry = ObjectiveEntryPrefab();

            var overview = UI("Objective Overview", canvas, new Vector2(800f, 600f));
            var window = UI("Window", overview, new Vector2(800f, 600f));
            window.gameObject.SetActive(false);
            var overviewUI = overview.gameObject.AddComponent<ObjectiveOverViewUI>()
                .Set("objectiveSystem", system)
                .Set("panel", window.gameObject)
                .Set("entryParent", UI("Entries", window, new Vector2(760f, 500f)))
                .Set("entryPrefab", entry)
                .Set("rewardCollectionButton", Button("Collect", window).gameObject)
                .Set("newButton", Button("New", window).gameObject)
                .Set("skipButton", Button("Skip", window).gameObject)
                .Set("closeButton", Button("Close", window));

            var panel = UI("Objectives Panel", canvas, new Vector2(400f, 300f));
            panel.gameObject.AddComponent<TutorialObjectivePanel>()
                .Set("centerPoint", UI("Center", panel, Vector2.zero).transform)
                .Set("titleText", Text("Title", panel))
                .Set("defaultTitleKey", "objectives/title");
            var compact = UI("Entries", panel, new Vector2(400f, 240f)).gameObject.AddComponent<CompactObjectiveStatusUI>()
                .Set("objectiveSystem", system)
                .Set("overviewUI", overviewUI)
                .Set("prefab", entry);
            Button("Show All", panel).onClick.AddListener(compact.ShowFullOverview);
            panel.gameObject.AddComponent<OnlyShowDuringGuiState>().Set("states", new[] { GUIState.GoingToGame, GUIState.Game });
        }

        // One entry of an objective list: description, progress bar and text, completed mark.
        private static ObjectiveProgressUIInstance ObjectiveEntryPrefab()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Objective Entry", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(380f, 60f);
            var fill = UI("Progress", root, new Vector2(300f, 10f)).gameObject.AddComponent<Image>();
            fill.type = Image.Type.Filled;
            var done = UI("Completed", root, new Vector2(24f, 24f)).gameObject;
            done.SetActive(false);
            return root.gameObject.AddComponent<ObjectiveProgressUIInstance>()
                .Set("descriptionText", Text("Description", root))
                .Set("progressFill", fill)
                .Set("progressText", Text("Progress Text", root))
                .Set("completedMarker", done);
        }
    }
}
