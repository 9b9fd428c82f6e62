/*
 * Drives the base's item picker, its info bubbles, a hold button and the prompt popup inside a
 * loaded Game scene, advancing the engine loop by set spans of time and reading private fields by
 * name to check what the player would see and hear. Most tests begin with OpenPicker, which loads
 * the scene through LoadGameWithoutAmbience, adds found items to the picker's inventory and clicks
 * the first base slot. LoadGameWithoutAmbience silences the scene's own sound players, so
 * AudioSource.AllPlayed records only the kit's clips. Hover sends a pointer-enter event and
 * advances no time, so callers run the loop themselves before reading the bubble. Press holds a
 * Rewired button for one frame and releases it for the next.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Start;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test loads its own scene, so no state carries over between tests.
    /// </summary>
    public class UiKitTests : EngineTest
    {
        [Fact]
        public void PickerOpensAndClosesWithItsTweenAndSoundsAndShowsTheBubbleOfTheHighlightedItem()
        {
            // One found item gives the picker two entries: the empty entry and the sandbags, as
            // the count checked below shows.
            LoadGameWithoutAmbience();
            Found(Scenes.BaseItem("sandbags"));
            // The half second lets the slots panel spawn its slots before the first one is read.
            EngineLoop.Run(0.5f);
            var slot = Find<BaseSlotsPanel>().SpawnedItems[0];
            var picker = Find<BaseItemInventoryPanel>();
            // Cleared so that the assertion below counts only the clip played on opening.
            AudioSource.AllPlayed.Clear();
            Scenes.Click(slot.MyButton);
            EngineLoop.Run(0.1f);
            Assert.True(picker.IsExpanded);
            Assert.Equal(new[] { Clip(picker, "openSound") }, AudioSource.AllPlayed);
            // Checked a tenth of a second in: the scale is neither 0 nor 1, so the opening tween
            // is still running.
            Assert.True(Moving(picker.transform.localScale.x));
            EngineLoop.Run(0.5f);
            Assert.Equal(Vector3.one, picker.transform.localScale);
            // Index 0 is the empty entry, so index 1 is the sandbags.
            Assert.Equal(2, picker.SpawnedItems.Count);

            var item = (BaseItemRepresentation)picker.SpawnedItems[1];
            // A known position, so the bubble can be checked to open exactly on the icon.
            item.transform.position = new Vector3(300f, 200f, 0f);
            Hover(item);
            // The 0.6 seconds let the bubble finish opening before it is checked.
            EngineLoop.Run(0.6f);
            var bubble = Find<BaseItemInfoBubble>();
            Assert.True(bubble.IsExpanded);
            Assert.Equal(item.transform.position, bubble.transform.position);
            // The bubble shows the item's name upper-cased.
            Assert.Equal(item.BaseItem.Name.ToUpper(), ((TextMeshProUGUI)Start.Fields.Get(bubble, "nameField")).text);

            // Cleared again so that only the close sound is counted.
            AudioSource.AllPlayed.Clear();
            Scenes.Click(picker.CancelButton);
            EngineLoop.Run(0.1f);
            Assert.True(Moving(picker.transform.localScale.x));
            EngineLoop.Run(0.5f);
            Assert.False(picker.IsExpanded);
            // A closed picker keeps z at 1 and flattens only x and y.
            Assert.Equal(new Vector3(0f, 0f, 1f), picker.transform.localScale);
            Assert.Equal(new[] { Clip(picker, "closeSound") }, AudioSource.AllPlayed);
            // Once closed, the picker's GameObject is deactivated as well.
            Assert.False(picker.gameObject.activeSelf);

            // Closed by the pad's item panel button, the picker opens again from the slot still selected.
            Scenes.Click(slot.MyButton);
            EngineLoop.Run(0.5f);
            // The pad's item panel button closes the open picker.
            Press(RewiredButtonKey.SelectItemPanel);
            EngineLoop.Run(0.5f);
            Assert.False(picker.IsExpanded);
            // The same slot opens the picker again after that button closed it.
            Scenes.Click(slot.MyButton);
            EngineLoop.Run(0.5f);
            Assert.True(picker.IsExpanded);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// With no found items there is only the empty entry on one page, and the page buttons are
        /// hidden. Six found items make seven entries: six on the first page and one on the second.
        /// </summary>
        [Theory]
        [InlineData(0, "1/1", false)]
        [InlineData(6, "2/2", true)]
        public void PageButtonsTurnThePagesRoundWithoutTheCloseSound(int foundItems, string secondPage, bool pageButtonsShown)
        {
            // OpenPicker has already opened the picker, so its items are spawned.
            var picker = OpenPicker(foundItems);
            var pageNumber = (TextMeshProUGUI)Start.Fields.Get(picker, "pageNumberDisplay");
            Assert.Equal(pageButtonsShown, ((GameObject)Start.Fields.Get(picker, "navigationButtons")).activeSelf);
            Assert.Equal(foundItems == 0 ? "1/1" : "1/2", pageNumber.text);
            Assert.Equal(foundItems == 0 ? 1 : 6, picker.SpawnedItems.Count);
            AudioSource.AllPlayed.Clear();

            // PageRight from the last page wraps to the first, so with one page the text stays
            // 1/1.
            Press(RewiredButtonKey.PageRight);
            Assert.Equal(secondPage, pageNumber.text);
            Press(RewiredButtonKey.PageRight);
            Assert.Equal(foundItems == 0 ? "1/1" : "1/2", pageNumber.text);
            // PageLeft from the first page wraps to the last.
            Press(RewiredButtonKey.PageLeft);
            Assert.Equal(secondPage, pageNumber.text);
            // Either case ends on a page with one entry.
            Assert.Single(picker.SpawnedItems);
            EngineLoop.Run(0.5f);
            // After half a second only that one icon remains among the picker's children, so the
            // previous page's icons were removed.
            Assert.Single(picker.GetComponentsInChildren<BaseItemRepresentation>());
            Assert.True(picker.IsExpanded);
            // Page turns play no sound, the close sound included, and leave the picker open.
            Assert.Empty(AudioSource.AllPlayed);
        }

        [Fact]
        public void ItemsThePlayerFoundAreMarkedNewUntilHighlighted()
        {
            // Two found items make three icons: the empty entry, found 0 and found 1.
            var picker = OpenPicker(2);
            var badge = Find<NewItemBadge>();
            Assert.Equal(2, badge.NewItems.Count);
            Assert.True(badge.gameObject.activeSelf);
            var icons = picker.SpawnedItems.Cast<BaseItemRepresentation>().ToList();
            // The empty entry never carries the new mark.
            Assert.Equal(new[] { false, true, true }, icons.Select(NewMark));

            Hover(icons[1]);
            Assert.False(NewMark(icons[1]));
            // The badge stays on while one new item is still unseen.
            Assert.True(badge.gameObject.activeSelf);
            Hover(icons[2]);
            // Once the last new item is highlighted, the badge list is empty and the badge is
            // hidden.
            Assert.Empty(badge.NewItems);
            Assert.False(badge.gameObject.activeSelf);

            ((Inventory)Start.Fields.Get(picker, "inventory")).AddToInventory(ScriptableObject.CreateInstance<BaseItemDefinition>().Set("id", "kit_item"), true);
            Assert.Empty(badge.NewItems);
            Assert.False(badge.gameObject.activeSelf);
        }

        [Fact]
        public void InfoBubbleEndsOnTheLatestHighlightAndHidesWhenThePointerLeaves()
        {
            var picker = OpenPicker(2);
            var bubble = Find<BaseItemInfoBubble>();
            var name = (TextMeshProUGUI)Start.Fields.Get(bubble, "nameField");
            // The icons are spread 100 units apart, so a bubble position can be told apart by
            // icon.
            for (int i = 0; i < 3; i++)
            {
                picker.SpawnedItems[i].transform.position = new Vector3(100f * i, 50f, 0f);
            }
            Hover(picker.SpawnedItems[1]);
            EngineLoop.Run(0.6f);
            // Index 1 is found 0, its name upper-cased.
            Assert.Equal("FOUND 0", name.text);

            // Found 0 is hovered only 0.05 seconds before found 1, so the bubble must end on the
            // later highlight.
            Hover(picker.SpawnedItems[0]);
            EngineLoop.Run(0.05f);
            Hover(picker.SpawnedItems[2]);
            EngineLoop.Run(0.6f);
            Assert.True(bubble.IsExpanded);
            Assert.Equal("FOUND 1", name.text);
            Assert.Equal(picker.SpawnedItems[2].transform.position, bubble.transform.position);
            // Full alpha shows that the bubble finished fading in at its final place.
            Assert.Equal(1f, bubble.GetComponent<CanvasGroup>().alpha);

            Hover(picker.SpawnedItems[0]);
            EngineLoop.Run(0.6f);
            // The empty entry shows NO ITEM and hides its description object.
            Assert.Equal("NO ITEM", name.text);
            Assert.False(((GameObject)Start.Fields.Get(bubble, "descriptionObject")).activeSelf);

            // A pointer exit closes the bubble, and after it has closed its GameObject is
            // deactivated.
            ExecuteEvents.Execute(picker.SpawnedItems[0].MyButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
            EngineLoop.Run(0.6f);
            Assert.False(bubble.IsExpanded);
            Assert.False(bubble.gameObject.activeSelf);

            // The day button uses a separate bubble with a fixed header and description.
            Hover(Find<StandardDescriptionButton>());
            EngineLoop.Run(0.6f);
            var day = Find<StandardDescriptionInfoBubble>();
            Assert.Equal("Day", ((TextMeshProUGUI)Start.Fields.Get(day, "headerField")).text);
            Assert.Equal("The days survived on this run; the night comes when the day timer runs out", ((TextMeshProUGUI)Start.Fields.Get(day, "descriptionField")).text);
        }

        /// <summary>
        /// The hold time is 1 second. A release at 0.2 or 0.7 seconds comes before it, and 0.7 is
        /// past minSimulatedTime, yet still nothing fires. Only the release at 1.1 seconds fires.
        /// </summary>
        [Theory]
        [InlineData(0.2f, false)]
        [InlineData(0.7f, false)]
        [InlineData(1.1f, true)]
        public void HoldButtonFiresOnlyOnceHeldForItsHoldTime(float releaseAfter, bool fires)
        {
            var go = new GameObject("Hold", typeof(RectTransform), typeof(Button));
            var progress = new GameObject("Progress", typeof(RectTransform)).AddComponent<Image>();
            var action = new UnityEngine.Events.UnityEvent();
            int fired = 0, interrupted = 0;
            action.AddListener(() => fired++);
            // Set assigns the serialized fields by name before the first frame runs.
            var hold = go.AddComponent<HoldButton>()
                .Set("holdTimeNeeded", 1f)
                .Set("minSimulatedTime", 0.5f)
                .Set("progressImages", new[] { progress })
                .Set("buttonAction", action);
            hold.OnInterrupted += () => interrupted++;
            // One frame passes before the first press.
            EngineLoop.Step(EngineLoop.FrameTime);

            // A right-button press starts no hold: after half a second the fill is still zero.
            hold.StartPressing(new PointerEventData(null) { button = PointerEventData.InputButton.Right });
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, progress.fillAmount);

            hold.StartPressing(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
            EngineLoop.Run(0.15f);
            // After 0.15 of the 1-second hold, the fill lies between 0.1 and 0.2.
            Assert.InRange(progress.fillAmount, 0.1f, 0.2f);
            // The 0.15 seconds already run are subtracted, so the total hold equals releaseAfter.
            EngineLoop.Run(releaseAfter - 0.15f);
            hold.StopPressing();
            EngineLoop.Run(1.5f);
            Assert.Equal(fires ? 1 : 0, fired);
            // A hold released before firing raises OnInterrupted once. The fired case allows
            // either count.
            Assert.True(fires || interrupted == 1);
            // The progress fill always returns to zero after the release.
            Assert.Equal(0f, progress.fillAmount);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PromptShowsItsCostAtOnceAndRunsOnlyTheChosenAnswer(bool confirm)
        {
            // Six found items give the picker two pages, so a page turn shows whether the prompt
            // blocks input.
            var picker = OpenPicker(6);
            var pageNumber = (TextMeshProUGUI)Start.Fields.Get(picker, "pageNumberDisplay");
            var popup = Popup.Instance;
            int confirmed = 0, cancelled = 0;
            // The key resolves to the title No item, as checked below.
            popup.SetText("interface/no_base_item", "", true);
            popup.SetCustomCancelAction(() => cancelled++);
            // The cost of 40 is shown as soon as ShowPrompt is called.
            popup.ShowPrompt(() => confirmed++, 40f);
            Assert.True(popup.PromptIsVisible);
            EngineLoop.Run(0.5f);
            Assert.Equal(Vector3.one, ((Transform)Start.Fields.Get(popup, "panel")).localScale);
            Assert.Equal("No item", popup.Title);
            Assert.Equal("40", ((TextMeshProUGUI)Start.Fields.Get(popup, "costField")).text);
            Assert.True(((GameObject)Start.Fields.Get(popup, "costObject")).activeSelf);
            var confirmButton = (Button)Start.Fields.Get(popup, "confirmButton");
            var cancelButton = (Button)Start.Fields.Get(popup, "cancelButton");
            // The confirm button starts selected, so a pad confirms by default.
            Assert.Same(confirmButton.gameObject, EventSystem.current.currentSelectedGameObject);

            // While the prompt is open, PageRight does not reach the picker, so the page stays
            // 1/2.
            Press(RewiredButtonKey.PageRight);
            Assert.Equal("1/2", pageNumber.text);

            // After the chosen answer, both buttons are clicked again. The counts below show that
            // only the first click ran, and only its own action.
            Scenes.Click(confirm ? confirmButton : cancelButton);
            Scenes.Click(confirmButton);
            Scenes.Click(cancelButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(confirm ? 1 : 0, confirmed);
            Assert.Equal(confirm ? 0 : 1, cancelled);
            Assert.False(popup.PromptIsVisible);
            Assert.Equal(Vector3.zero, ((Transform)Start.Fields.Get(popup, "panel")).localScale);
            // Once the prompt has closed, the same key turns the picker's page again.
            Press(RewiredButtonKey.PageRight);
            Assert.Equal("2/2", pageNumber.text);
        }

        /// <summary>
        /// Each found item gets id found_i and name found i, so its bubble shows FOUND i. The half
        /// second before the click lets the inventory and the slots panel update.
        /// </summary>
        internal static BaseItemInventoryPanel OpenPicker(int foundItems = 0)
        {
            LoadGameWithoutAmbience();
            var picker = Find<BaseItemInventoryPanel>();
            for (int i = 0; i < foundItems; i++)
            {
                Found(ScriptableObject.CreateInstance<BaseItemDefinition>().Set("id", "found_" + i).Set("name", "found " + i));
            }
            EngineLoop.Run(0.5f);
            var slot = Find<BaseSlotsPanel>().SpawnedItems[0];
            Scenes.Click(slot.MyButton);
            EngineLoop.Run(0.5f);
            Assert.Empty(EngineLoop.Errors);
            return picker;
        }

        // An item the player found on the run, besides the kit the run started with.
        internal static void Found(BaseItemDefinition item)
        {
            ((Inventory)Start.Fields.Get(Find<BaseItemInventoryPanel>(), "inventory")).AddToInventory(item);
        }

        /// <summary>
        /// The button is held for one frame and released in the next, so the input sees a full
        /// press.
        /// </summary>
        internal static void Press(RewiredButtonKey button)
        {
            var player = Rewired.ReInput.players.GetPlayer(0);
            player.SetButton(RewiredActionIdHelper.ConvertToId(button), true);
            EngineLoop.Step(EngineLoop.FrameTime);
            player.SetButton(RewiredActionIdHelper.ConvertToId(button), false);
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        /// <summary>
        /// Reads the icon's newIcon object, which is active while the item is still marked new.
        /// </summary>
        private static bool NewMark(BaseItemRepresentation icon)
        {
            return ((GameObject)Start.Fields.Get(icon, "newIcon")).activeSelf;
        }

        /// <summary>
        /// True only while a tween is between its closed and open scale.
        /// </summary>
        private static bool Moving(float scale)
        {
            return scale != 0f && scale != 1f;
        }

        /// <summary>
        /// The panel's sound field holds a VariableSound, and its first source clip is the one
        /// compared against what was played.
        /// </summary>
        private static AudioClip Clip(AbstractExpandablePanel panel, string sound)
        {
            return ((VariableSound)Start.Fields.Get(panel, sound)).SourceClips[0];
        }

        private static void Hover(AbstractSelectableIcon icon)
        {
            // Sends only the pointer-enter event. The caller must run the loop for any delayed
            // bubble.
            ExecuteEvents.Execute(icon.MyButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        }

        // The birds of the scene's ambience and the campfire sound on their own; only the kit's own sounds are counted here.
        private static void LoadGameWithoutAmbience()
        {
            Load("Game");
            // Every AmbientSoundPlayer in the scene is switched off, not just the first one found.
            foreach (var player in UnityEngine.Object.FindObjectsOfType<AmbientSoundPlayer>())
            {
                player.gameObject.SetActive(false);
            }
            Find<AudioOnAnimation>().gameObject.SetActive(false);
        }
    }
}
