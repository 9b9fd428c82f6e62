/*
 * Wires gamepad play into the Game scene. GameController creates the glyph manager and default
 * button selector only when none exist, adds the console cursor, and collects the base panels
 * already under the canvas. It hands those panels to a close-all button and to the base
 * navigation, then binds button keys to triggers and to the start button. ControllerLayout builds
 * the layout overlay inline. ControllerParts is handed to RunOnLoaded instead; it finds the Back
 * To Truck button, popup, power slots and overlay by type, so the overlay must already exist.
 * Every configured field is written by name through Set, which returns the same component, so the
 * calls chain.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // Gamepad play in the Game scene: the glyphs of each button function, the default button
        // focus, the console cursor, the base navigation between the base panels with its triggers
        // and restrictions, the start button's trigger, and the controller layout overlay.
        static partial void GameController(GameObject camera, RectTransform canvas)
        {
            // Passing true to FindObjectOfType also finds inactive objects, so a glyph manager
            // already in the scene, even a disabled one, is kept as it is; only a missing one is
            // created and filled.
            if (Object.FindObjectOfType<GlyphManager>(true) == null)
            {
                // Each entry pairs a button function with a keyboard sprite name, a gamepad sprite
                // name and a gamepad tint. Confirm and Regroup And Loot share the same left-click
                // and A glyphs with the same green tint.
                new GameObject("Glyph Manager").AddComponent<GlyphManager>()
                    .Set("glyphs", new[]
                    {
                        Glyph(ButtonFunction.Button_StartGame, "key_space", "pad_start", Color.white),
                        Glyph(ButtonFunction.Button_Confirm, "mouse_left", "pad_a", Color.green),
                        Glyph(ButtonFunction.Button_Cancel, "key_escape", "pad_b", Color.red),
                        Glyph(ButtonFunction.Button_Select_Item_Panel, "key_i", "pad_y", Color.yellow),
                        Glyph(ButtonFunction.Button_Select_Character_Panel, "key_c", "pad_x", Color.blue),
                        Glyph(ButtonFunction.Button_Camera_Pan, "mouse_right", "pad_right_stick", Color.white),
                        Glyph(ButtonFunction.Button_Regroup_And_Loot, "mouse_left", "pad_a", Color.green)
                    })
                    .Set("keyboardSpriteAsset", "Keyboard Glyphs")
                    .Set("joystickSpriteAsset", "Gamepad Glyphs");
            }
            // The same include-inactive check, so a selector already present stops a second one
            // from being made.
            if (Object.FindObjectOfType<DefaultControllerButtonSelector>(true) == null)
            {
                new GameObject("Default Button Selector").AddComponent<DefaultControllerButtonSelector>();
            }
            // AddComponent returns the component, so .gameObject walks back to the same 32 by 32
            // object before ConsoleCursor is added next to the Image.
            UI("Console Cursor", canvas, new Vector2(32f, 32f)).gameObject.AddComponent<Image>().gameObject.AddComponent<ConsoleCursor>();

            // The three panel lookups also search inactive children, so panels hidden at build
            // time are found; any of them is null when the canvas has no such panel.
            var slots = canvas.GetComponentInChildren<BaseSlotsPanel>(true);
            var characters = canvas.GetComponentInChildren<CharacterPanel>(true);
            var picker = canvas.GetComponentInChildren<BaseItemInventoryPanel>(true);
            // Nulls are filtered out before the array is set, so the close-all button only gets
            // panels that exist, and an empty array when none were found.
            new GameObject("Close Base Panels").AddComponent<CloseAllBasePanelsButton>()
                .Set("panels", new AbstractInventoryPanel[] { slots, characters, picker }.Where(p => p != null).ToArray());

            // hints carries the Items and Survivors glyphs and panelHint carries the Back glyph;
            // the two are swapped by the navigation's hide and show fields below.
            var hints = UI("Base Controller Hints", canvas, new Vector2(400f, 40f));
            var panelHint = UI("Panel Hints", canvas, new Vector2(400f, 40f));
            GlyphLabel("Back", panelHint, ButtonFunction.Button_Cancel);
            // panels is deliberately not filtered and keeps a null first slot, so slots and
            // characters stay at indices 1 and 2 even when one is missing, while subPanels drops a
            // missing picker. The field names HideOnVieingPanels and ShowOnVieingPanels must match
            // the component's own spelling, because Set writes by name.
            var navigation = new GameObject("Base Navigation").AddComponent<ControllerBaseNavigation>()
                .Set("panels", new AbstractInventoryPanel[] { null, slots, characters })
                .Set("subPanels", new AbstractInventoryPanel[] { picker }.Where(p => p != null).ToArray())
                .Set("navigationGlyphs", new[]
                {
                    GlyphLabel("Items", hints, ButtonFunction.Button_Select_Item_Panel).gameObject,
                    GlyphLabel("Survivors", hints, ButtonFunction.Button_Select_Character_Panel).gameObject
                })
                .Set("HideOnVieingPanels", new[] { hints.gameObject })
                .Set("ShowOnVieingPanels", panelHint.gameObject);
            // The item-panel trigger is always made; baseOnly true adds
            // ControllerBaseOnlyRestriction on top of the pause restriction every trigger gets.
            BaseTrigger(navigation.transform, RewiredButtonKey.SelectItemPanel, navigation.FocusOnItemPanel, true);
            // With no CharacterPanel there is nothing for FocusOnCharacterPanel to focus, so no
            // survivor-panel trigger is created.
            if (characters != null)
            {
                BaseTrigger(navigation.transform, RewiredButtonKey.SelectCharacterPanel, navigation.FocusOnCharacterPanel, true);
            }
            // baseOnly is false here, so the cancel trigger carries only the pause-menu
            // restriction and not the base one.
            BaseTrigger(navigation.transform, RewiredButtonKey.UICancel, navigation.HandleCancel, false);

            // The components below go on the Button found under StartButton, not on the
            // StartButton holder itself. ControllerParts relies on this when it searches under
            // StartButton for the ControllerTriggeredButton.
            var start = canvas.GetComponentInChildren<StartButton>(true).GetComponentInChildren<Button>(true).gameObject;
            start.AddComponent<ControllerTriggeredButton>().Set("buttonKey", RewiredButtonKey.StartGame);
            start.AddComponent<ControllerBaseOnlyRestriction>();
            // The three default buttons in this file use priorities 1 (Controls), 2 (start) and 3
            // (overlay close).
            start.AddComponent<DefaultControllerButton>().Set("priority", 2);
            // The start glyph is a child of the start button, and HideIfNotUsingController sits on
            // the glyph's own object.
            GlyphLabel("Start Glyph", start.transform, ButtonFunction.Button_StartGame).gameObject.AddComponent<HideIfNotUsingController>();

            // ControllerLayout runs before ControllerParts is scheduled, so the
            // ControllerOverlayPanel and its close DefaultControllerButton exist when
            // ControllerParts looks for them.
            ControllerLayout(canvas);
            RunOnLoaded(() => ControllerParts(canvas, picker));
        }

        // The pad's parts on the panels and buttons of the other parts: Back To Truck driven back
        // on the release of its key (not while the survivor select is held), the start key held
        // back while the item picker is open, the prompt's buttons skipping a hidden one, the power
        // slots' ends leading into the survivors' and items' panels, and the Controls button
        // handing the focus to the overlay's close button.
        private static void ControllerParts(RectTransform canvas, BaseItemInventoryPanel picker)
        {
            // The trigger is parented to the Back To Truck button with worldPositionStays false,
            // so it keeps its local transform and is activated and deactivated along with that
            // button.
            var back = Object.FindObjectOfType<BackToTruckButton>(true);
            var returnKey = new GameObject("Return To Bus Trigger");
            returnKey.transform.SetParent(back.transform, false);
            // HandlePressFromSelf is wrapped in a UnityEvent because the release-triggered
            // component stores its action as an event field.
            var pressed = new UnityEvent();
            pressed.AddListener(back.HandlePressFromSelf);
            returnKey.AddComponent<ControllerReleaseTriggeredAction>().Set("buttonKey", RewiredButtonKey.ReturnToBus).Set("action", pressed);
            // With mustBePressed set to false, the restriction inverts: the return key counts only
            // while GameplaycharacterSelect is up.
            returnKey.AddComponent<ControllerTriggerButtonRestriction>().Set("mustBePressed", false).Set("button", RewiredButtonKey.GameplaycharacterSelect);
            // The key only counts while a wave is on.
            returnKey.AddComponent<ActivatedOnlyDuringDay>().Set("startDeactivated", false);

            // This finds the ControllerTriggeredButton added by GameController, so GameController
            // must have configured the start button before this runs.
            var start = canvas.GetComponentInChildren<StartButton>(true).GetComponentInChildren<ControllerTriggeredButton>(true);
            // Without an item picker there is no panel to wait on, so the start key gets no panel
            // dependency.
            if (picker != null)
            {
                // The empty panelsMustBeOpened array leaves the picker being closed as the only
                // condition.
                start.gameObject.AddComponent<ControllerTriggerPanelDependancy>()
                    .Set("panelsMustBeClosed", new AbstractExpandablePanel[] { picker })
                    .Set("panelsMustBeOpened", new AbstractExpandablePanel[0]);
            }

            var popup = Object.FindObjectOfType<Popup>(true);
            if (popup != null)
            {
                // Fields.Get reads the popup's two buttons by field name; the casts hold as long
                // as those fields are Buttons.
                var confirm = (Button)Fields.Get(popup, "confirmButton");
                var cancel = (Button)Fields.Get(popup, "cancelButton");
                // Explicit navigation links confirm and cancel only to each other, left and right.
                // Every other direction stays unset, so the stick cannot leave the popup from
                // either button.
                confirm.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnRight = cancel };
                cancel.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnLeft = confirm };
                confirm.gameObject.AddComponent<DeactivatedButtonSkipper>();
                cancel.gameObject.AddComponent<DeactivatedButtonSkipper>();
            }

            var powers = Object.FindObjectOfType<SpecialPowerSlotsPanel>(true);
            if (powers != null)
            {
                // The two proxy buttons live under the power slots panel; each one only serves as
                // the target that fires an overflow call when it gets selected.
                var overflow = powers.gameObject.AddComponent<InventoryPanelOverflowNavigation>();
                var toCharacters = Button("To Survivors", powers.transform);
                var toItems = Button("To Items", powers.transform);
                // To Survivors goes with OverflowFromBeginning and To Items with OverflowFromEnd,
                // matching the settings below. Leaving the beginning to the left selects
                // Characters, and leaving the end to the right selects Items.
                ControllerOnSelect(toCharacters, overflow.OverflowFromBeginning);
                ControllerOnSelect(toItems, overflow.OverflowFromEnd);
                overflow.Set("settings", new[]
                {
                    new InventoryPanelOverflowNavigation.NavigationSetting { buttonProxy = toCharacters, panelToSelect = InventoryPanelOverflowNavigation.PanelSelectionSetting.Characters, overflowDirection = InventoryPanelOverflowNavigation.OverflowDirection.Beginning, direction = Direction.Left },
                    new InventoryPanelOverflowNavigation.NavigationSetting { buttonProxy = toItems, panelToSelect = InventoryPanelOverflowNavigation.PanelSelectionSetting.Items, overflowDirection = InventoryPanelOverflowNavigation.OverflowDirection.End, direction = Direction.Right }
                });
            }

            // Transform.Find with a plain name searches only direct children, which matches the
            // Controls button that ControllerLayout created straight under the canvas.
            var controls = canvas.Find("Controls");
            // GetComponentInChildren includes the overlay root, but only the close button carries
            // a DefaultControllerButton, so this returns the priority-3 close button.
            var close = Object.FindObjectOfType<ControllerOverlayPanel>(true).GetComponentInChildren<DefaultControllerButton>(true);
            controls.gameObject.AddComponent<SelectButtonAfterPress>().Set("nextButtons", new[] { close });
        }

        /// <summary>
        /// Adds a new EventTrigger to the button and passes it to EconomyTrigger with the Select
        /// event type and the action. The action is therefore tied to the button gaining selection,
        /// not to a click.
        /// </summary>
        private static void ControllerOnSelect(Button button, UnityAction action)
        {
            EconomyTrigger(button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>(), UnityEngine.EventSystems.EventTriggerType.Select, action);
        }

        // The overlay with the gamepad's layout, opened from its base button: its close button takes
        // the focus and the cancel button closes it; the base navigation waits while it is open.
        private static void ControllerLayout(RectTransform canvas)
        {
            var tween = PanelTween(0f, 0.2f);
            var root = UI("Controller Layout", canvas, new Vector2(1200f, 800f));
            // Alpha starts at 0, so the overlay is invisible until opened. The same group is given
            // to the close button's ControllerVisibleCanvasRestriction, which ties the UICancel
            // key to this canvas group.
            var group = root.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            var close = Button("Close", root);
            // The overlay gets the tween, ignoreTimeScale set to true, the canvas group and the
            // close button as its cancel button.
            var overlay = root.gameObject.AddComponent<ControllerOverlayPanel>()
                .Set("tweenSetting", tween)
                .Set("ignoreTimeScale", true)
                .Set("canvasGroup", group)
                .Set("cancelButton", close);
            root.gameObject.AddComponent<ControllerLayoutPanel>();
            root.gameObject.AddComponent<DisableBaseControllerWhileOpen>();
            // Priority 3 is the highest default in this file, above the start button's 2 and the
            // Controls button's 1.
            var closeDefault = close.gameObject.AddComponent<DefaultControllerButton>().Set("priority", 3);
            // buttonsOnOpen hands the focus to the close button; buttonsOnClose is empty, so
            // nothing is selected by this component on close.
            root.gameObject.AddComponent<SelectButtonOnPanelChange>()
                .Set("buttonsOnOpen", new[] { closeDefault })
                .Set("buttonsOnClose", new DefaultControllerButton[0]);
            // A click calls HandleCancelButton directly, and the UICancel key reaches the same
            // button through ControllerTriggeredButton.
            close.onClick.AddListener(overlay.HandleCancelButton);
            close.gameObject.AddComponent<ControllerTriggeredButton>().Set("buttonKey", RewiredButtonKey.UICancel);
            close.gameObject.AddComponent<ControllerVisibleCanvasRestriction>().Set("canvasGroup", group);

            // Made straight under the canvas and named Controls, which is what the lookup in
            // ControllerParts depends on.
            var open = Button("Controls", canvas);
            open.onClick.AddListener(overlay.OpenPanel);
            open.gameObject.AddComponent<DefaultControllerButton>().Set("priority", 1);
        }

        // A base trigger for a button key, which only works in the base and not while paused.
        private static void BaseTrigger(Transform parent, RewiredButtonKey key, UnityAction action, bool baseOnly)
        {
            // An enum value in string concatenation gives its member name, e.g.
            // RewiredButtonKey.SelectItemPanel yields "SelectItemPanel Trigger".
            var go = new GameObject(key + " Trigger");
            go.transform.SetParent(parent, false);
            var pressed = new UnityEvent();
            pressed.AddListener(action);
            go.AddComponent<ControllerTriggeredAction>().Set("buttonKey", key).Set("action", pressed);
            // Every trigger gets the pause-menu restriction; only baseOnly adds
            // ControllerBaseOnlyRestriction.
            go.AddComponent<ControllerPauseMenuRestriction>();
            if (baseOnly)
            {
                go.AddComponent<ControllerBaseOnlyRestriction>();
            }
        }

        /// <summary>
        /// Builds a 120 by 40 object holding the GlyphDisplay, its TextMeshProUGUI text and itself
        /// as glyphObject, with a same-sized Background child holding the Image. It returns the
        /// GlyphDisplay so callers can reach its gameObject.
        /// </summary>
        private static GlyphDisplay GlyphLabel(string name, Transform parent, ButtonFunction function)
        {
            var glyph = UI(name, parent, new Vector2(120f, 40f));
            return glyph.gameObject.AddComponent<GlyphDisplay>()
                .Set("buttonFunction", function)
                .Set("glyphText", glyph.gameObject.AddComponent<TextMeshProUGUI>())
                .Set("glyphObject", glyph.gameObject)
                .Set("background", UI("Background", glyph, new Vector2(120f, 40f)).gameObject.AddComponent<Image>());
        }

        /// <summary>
        /// Only the gamepad glyph takes a colour; no colour is set for the keyboard glyph.
        /// </summary>
        private static GlyphManager.GlyphEntry Glyph(ButtonFunction function, string keyboard, string joystick, Color joystickColor)
        {
            return new GlyphManager.GlyphEntry { function = function, keyboardGlyph = keyboard, joystickGlyph = joystick, joystickColor = joystickColor };
        }
    }
}
