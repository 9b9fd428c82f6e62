/*
 * Sets up night missions for the game scene: a sender object holding two mission assets, and a
 * window whose NightMissionGUI is wired to its containers, button prefabs, texts and send button.
 * NightMissionAsset builds each mission from a star rating, an XP share, permanent modifiers and
 * weighted reward bundles. Every bundle pays parts through one shared PartsRewardType instance.
 * The mission and survivor buttons are built once as prefabs and handed to the GUI.
 */
using System.Collections.Generic;
using System.Linq;
using PS.Games.CrateSystem.LootCrateType;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The night missions of the base: the sender with the missions it may offer, and the window
        // with the offered missions as toggles, the survivors to assign, the success chance, the
        // modifiers and the send button.
        static partial void GameNightMissions(GameObject camera, RectTransform canvas)
        {
            // One reward type instance backs every bundle below, so all night missions pay out the
            // same kind of parts.
            var parts = ScriptableObject.CreateInstance<PartsRewardType>();
            // supply_run is 1 star with a 0.25 XP share, and CharacterLimit(0, 1) lets at most one
            // survivor go; its two bundles of 30 and 60 parts both weigh 1. hospital_raid is 3
            // stars, needs at least one survivor (999 is the upper bound), lasts 2 days, adds the
            // danger modifier and has a single 120 parts bundle.
            new GameObject("Night Mission Sender").AddComponent<NightMissionSender>()
                .Set("possibleMissions", new[]
                {
                    NightMissionAsset("supply_run", 1, 0.25f, new List<AbstractNightMissionModifier> { CharacterLimit(0, 1) }, NightReward(parts, 30), NightReward(parts, 60)),
                    NightMissionAsset("hospital_raid", 3, 0.6f, new List<AbstractNightMissionModifier>
                    {
                        CharacterLimit(1, 999),
                        ScriptableObject.CreateInstance<MissionDurationModifier>().Set("daysDuration", 2),
                        ScriptableObject.CreateInstance<SurvivorDangerModifier>()
                    }, NightReward(parts, 120))
                })
                .transform.position = new Vector3(0f, 22f, 0f);

            var window = UI("Night Missions", canvas, new Vector2(800f, 500f));
            var missions = UI("Missions", window, new Vector2(800f, 150f));
            // The same ToggleGroup is passed to the GUI as missionToggleGroup, so the mission
            // toggles it spawns into this container can share one group.
            var toggles = missions.gameObject.AddComponent<ToggleGroup>();
            // The send button is created before the GUI component so it can be wired into the
            // sendButton field.
            var send = Button("Send", window);
            window.gameObject.AddComponent<NightMissionGUI>()
                .Set("missionButtonPrefab", NightMissionButtonPrefab())
                .Set("missionContainer", missions)
                .Set("missionToggleGroup", toggles)
                .Set("characterButtonPrefab", CharacterSelectionButtonPrefab())
                .Set("availableCharactersContainer", UI("Available Survivors", window, new Vector2(400f, 150f)))
                .Set("assignedCharactersContainer", UI("Assigned Survivors", window, new Vector2(400f, 150f)))
                .Set("probabilityText", LegacyText("Success Chance", window))
                .Set("modifierInfoText", LegacyText("Modifiers", window))
                .Set("sendButton", send);
        }

        /// <summary>
        /// Prefixes the id for the display key, so "supply_run" becomes
        /// "night_missions/supply_run". The wave range 0 to 100 and weight 1 are the same for every
        /// mission, and the params rewards become its possible reward combinations.
        /// </summary>
        private static NightMission NightMissionAsset(string id, int stars, float percentageXP, List<AbstractNightMissionModifier> permanent, params WeightedRewardBundleDefinition[] rewards)
        {
            var mission = ScriptableObject.CreateInstance<NightMission>()
                .Set("missionName", "night_missions/" + id)
                .Set("icon", RunBlankSprite())
                .Set("minWave", 0)
                .Set("maxWave", 100)
                .Set("weight", 1)
                .Set("starDifficulty", stars)
                .Set("percentageXP", percentageXP)
                .Set("permanentModifiers", permanent)
                .Set("possibleRewardCombinations", rewards);
            // The asset's own name is the bare id, separate from the prefixed missionName key.
            mission.name = id;
            return mission;
        }

        private static CharacterLimitModifier CharacterLimit(int min, int max)
        {
            // Both bounds are stored as given; the hospital raid uses 999 as its effective upper
            // bound.
            return ScriptableObject.CreateInstance<CharacterLimitModifier>().Set("minCharacters", min).Set("maxCharacters", max);
        }

        private static WeightedRewardBundleDefinition NightReward(PartsRewardType parts, long amount)
        {
            var bundle = ScriptableObject.CreateInstance<RewardBundleDefinition>();
            // A bundle holds exactly one reward entry, and its amount is a long, such as 30 parts.
            bundle.Rewards = new[] { new RewardDefinition { RewardType = parts, Arguments = new RewardArguments { Amount = amount } } };
            // Every bundle weighs 1, so a mission with two bundles (30 or 60 parts) has them
            // equally weighted.
            return new WeightedRewardBundleDefinition { Weight = 1, BundleDefinition = bundle };
        }

        private static NightMissionButton NightMissionButtonPrefab()
        {
            // The root is 250 by 140 and gets a full-size Toggle child. The button holds fixed
            // arrays of 4 modifier images and 10 star images, with yellow for enabled stars and
            // gray for disabled ones.
            var root = (RectTransform)EngineLoop.NewPrefab("Night Mission Button", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(250f, 140f);
            UI("Toggle", root, new Vector2(250f, 140f)).gameObject.AddComponent<Toggle>();
            var button = root.gameObject.AddComponent<NightMissionButton>()
                .Set("icon", UI("Icon", root, new Vector2(64f, 64f)).gameObject.AddComponent<Image>())
                .Set("nameText", LegacyText("Name", root))
                .Set("modifierIconFields", Enumerable.Range(0, 4).Select(i => UI("Modifier " + i, root, new Vector2(24f, 24f)).gameObject.AddComponent<Image>()).ToArray())
                .Set("starIconFields", Enumerable.Range(0, 10).Select(i => UI("Star " + i, root, new Vector2(16f, 16f)).gameObject.AddComponent<Image>()).ToArray())
                .Set("enabledStarColor", Color.yellow)
                .Set("disabledStarColor", Color.gray);
            return button;
        }

        private static CharacterSelectionButton CharacterSelectionButtonPrefab()
        {
            // An 80 by 100 prefab with a button, a background image given three possible colors, a
            // 64 by 64 portrait and a level text.
            var root = (RectTransform)EngineLoop.NewPrefab("Character Selection Button", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(80f, 100f);
            Button("Button", root);
            UI("Background", root, new Vector2(80f, 100f)).gameObject.AddComponent<Image>().gameObject.AddComponent<RandomCharacterBackground>()
                .Set("possibleColors", new[] { Color.gray, Color.cyan, Color.yellow });
            return root.gameObject.AddComponent<CharacterSelectionButton>()
                .Set("characterRep", UI("Portrait", root, new Vector2(64f, 64f)).gameObject.AddComponent<Image>())
                .Set("characterLevel", LegacyText("Level", root));
        }

        private static Text LegacyText(string name, Transform parent)
        {
            // Text elements start at zero size.
            return UI(name, parent, Vector2.zero).gameObject.AddComponent<Text>();
        }
    }
}
