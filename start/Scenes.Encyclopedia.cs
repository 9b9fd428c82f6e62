/*
 * Builds the encyclopedia for both scenes in code. In the main menu it assembles the book panel
 * from menu assets: three categories, four page grids, tab generation, an entry icon prefab and
 * the achievement hooks. All of these share one persistency. In the game scene it adds components
 * that unlock entries from the power and base item inventories and, after loading, from the
 * survivor prefab's skin. Both paths get that persistency from Encyclopedia, which reuses a loaded
 * instance before creating one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The main menu's encyclopedia: the book with a tab per category and two pages of entries,
        // the info bubble it shares with the specialization tree, the platform's achievements
        // marked in it, and the platform's achievements screen.
        static partial void MainMenuEncyclopedia(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.2f, 0.2f);
            // The same persistency goes to the panel, the entry icons, the tabs and the
            // achievement bridge, so all of them read and write one set of unlock states.
            var persistency = Encyclopedia();
            var skins = ProjectAsset<CharacterSkinUnlockPersistency>("Skin Unlocks");
            // The Menu child must already exist under the canvas: the save manager and both menu
            // buttons are read from it.
            var menu = canvas.Find("Menu");

            var root = UI("Encyclopedia Book", canvas, new Vector2(1600f, 900f));
            var close = Button("Close", root);
            var navigation = UI("Sub Pages", root, new Vector2(400f, 60f)).gameObject;
            // One boss rarity serves both the butcher's entry and the panel's bossZombieRarity;
            // walker and runner get no rarity.
            var boss = MenuAsset<Rarity>("Boss");
            var zombies = MenuAsset<ZombieTypeList>("Zombies").Set("objects", new ScriptableObject[]
            {
                EncyclopediaZombie("walker", null), EncyclopediaZombie("runner", null), EncyclopediaZombie("butcher", boss)
            });
            // Four page contents are built: the visible left and right pages and an old pair, each
            // a 700 by 800 container with its own GridLayoutGroup. The achievement unlock mapping
            // list starts with an empty mapping array.
            var panel = root.gameObject.AddComponent<EncyclopediaPanel>()
                .Set("tweenSetting", tween)
                .Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>())
                .Set("itemPrefab", EncyclopediaEntryIcon(persistency, skins))
                .Set("cancelButton", close)
                .Set("persistency", persistency)
                .Set("saveGameManager", Fields.Get(menu.GetComponent<MainMenuController>(), "saveGameManager"))
                .Set("categories", new System.Collections.Generic.List<EncyclopediaCategory>
                {
                    EncyclopediaCategory("encyclopedia/achievements", Achievements(), new Vector2Int(3, 2)),
                    EncyclopediaCategory("encyclopedia/zombies", zombies, new Vector2Int(2, 2)),
                    EncyclopediaCategory("encyclopedia/weapons", EncyclopediaWeapons(), new Vector2Int(3, 2))
                })
                .Set("TitleField", Text("Title", root))
                .Set("unlockedAmountField", Text("Unlocked", root))
                .Set("animator", UI("Book", root, new Vector2(1600f, 900f)).gameObject.AddComponent<Animator>())
                .Set("leftPage", EncyclopediaPage("Left Page", root))
                .Set("rightPage", EncyclopediaPage("Right Page", root))
                .Set("oldLeftPage", EncyclopediaPage("Old Left Page", root))
                .Set("oldRightPage", EncyclopediaPage("Old Right Page", root))
                .Set("allzombiesList", zombies)
                .Set("bossZombieRarity", boss)
                .Set("allWeaponsList", RunDatabase<WeaponTypeList>(Pistol()))
                .Set("legendaryRarity", MenuAsset<Rarity>("Legendary"))
                .Set("customRarity", MenuAsset<Rarity>("Custom"))
                .Set("subPageNavigationContainer", navigation)
                .Set("subPageText", Text("Page", navigation.transform))
                .Set("nextButton", Button("Next Page", navigation.transform).gameObject)
                .Set("previousButton", Button("Previous Page", navigation.transform).gameObject)
                .Set("achievementUnlockMappingList", MenuAsset<AchievementUnlockMappingList>("Achievement Unlocks").Set("mappings", new AchievementUnlockMapping[0]));
            close.onClick.AddListener(panel.HandleCancelButton);
            MenuButton(menu, "Encyclopedia").onClick.AddListener(panel.OpenPanel);

            var tabs = UI("Tabs", root, new Vector2(800f, 80f));
            // The generator's content and its ToggleGroup are both on the Tabs object itself.
            tabs.gameObject.AddComponent<EncyclopediaTabGenerator>()
                .Set("content", tabs)
                .Set("tabPrefab", EncyclopediaTab(persistency))
                .Set("toggleGroup", tabs.gameObject.AddComponent<ToggleGroup>());

            // Bridges the platform's achievement list into the same persistency the book reads.
            new GameObject("Achievements To Encyclopedia").AddComponent<SteamAchievementsToEncyclopedia>()
                .Set("achievementList", Achievements())
                .Set("persistency", persistency);
            var achievements = MenuButton(menu, "Achievements");
            // The AchievementButton is added to the menu's existing Achievements button, and its
            // ShowAchievements is bound to that button's click.
            achievements.onClick.AddListener(achievements.gameObject.AddComponent<AchievementButton>().ShowAchievements);
        }

        // In the Game scene: the run's powers and base items found, and each survivor's skin, unlock
        // their encyclopedia entries.
        static partial void GameEncyclopedia(GameObject camera, RectTransform canvas)
        {
            var persistency = Encyclopedia();
            var unlocks = new GameObject("Encyclopedia Unlocks");
            // Two unlockers on one object, identical except for the inventory each is given:
            // powers and base items.
            unlocks.AddComponent<UnlockGenericInventoryEncyclopediaEntry>().Set("persistency", persistency).Set("inventory", PowerInventory());
            unlocks.AddComponent<UnlockGenericInventoryEncyclopediaEntry>().Set("persistency", persistency).Set("inventory", BaseItemInventory());
            RunOnLoaded(() =>
            {
                // Deferred until loading, since the survivor prefab is read from the
                // SurvivorManager's characterPrefab field.
                var survivor = (GameObject)Fields.Get(Object.FindObjectOfType<SurvivorManager>(), "characterPrefab");
                // The Skin Unlock object is parented into the prefab with its local transform
                // kept, so every copy made from that prefab carries its own unlocker.
                new GameObject("Skin Unlock").AddComponent<UnlockEncyclopediaSkin>().Set("persistency", persistency).transform.SetParent(survivor.transform, false);
            });
        }

        // The unlock states of the encyclopedia, a project asset the saves of both scenes hold.
        public static EncyclopediaPersistency Encyclopedia()
        {
            // Reuses any loaded instance, so repeated calls return the one found; only when none
            // is loaded is a fresh instance created and named.
            var existing = Object.FindObjectOfType<EncyclopediaPersistency>();
            if (existing != null)
            {
                return existing;
            }
            var persistency = ScriptableObject.CreateInstance<EncyclopediaPersistency>();
            persistency.name = "Encyclopedia";
            return persistency;
        }

        /// <summary>
        /// The same key is both the asset's name and its categoryName, for example
        /// encyclopedia/zombies. Every category gets a blank icon, 100 by 100 icons spaced 10
        /// apart, and the grid passed in: 3 by 2 for achievements and weapons, 2 by 2 for zombies.
        /// </summary>
        private static GenericEncyclopediaCategory EncyclopediaCategory(string name, AbstractScriptableObjectList contents, Vector2Int grid)
        {
            var category = MenuAsset<GenericEncyclopediaCategory>(name).Set("categoryName", name).Set("categoryIcon", RunBlankSprite()).Set("contents", contents);
            category.GridSize = grid;
            category.IconSize = new Vector2(100f, 100f);
            category.IconSpacing = new Vector2(10f, 10f);
            return category;
        }

        // The weapons tab's entries: the information of each weapon type.
        private static WeaponInformationList EncyclopediaWeapons()
        {
            // One entry per weapon specification in the list's order, each being that
            // specification's WeaponInformation upcast to ScriptableObject, as the list's array
            // holds.
            return MenuAsset<WeaponInformationList>("Weapon Informations").Set("objects", WeaponTypes().Objects<WeaponTypeSpecification>()
                .Select(t => (ScriptableObject)t.WeaponInformation).ToArray());
        }

        private static ZombieType EncyclopediaZombie(string id, Rarity rarity)
        {
            // The id builds both text keys: butcher gives zombies/butcher and
            // zombies/butcher_description.
            return MenuAsset<ZombieType>(id).Set("id", id).Set("zombieName", "zombies/" + id).Set("description", "zombies/" + id + "_description")
                .Set("icon", RunBlankSprite()).Set("rarity", rarity);
        }

        private static EncyclopediaPanel.EncyclopediaPageContent EncyclopediaPage(string name, RectTransform book)
        {
            var page = UI(name, book, new Vector2(700f, 800f));
            return new EncyclopediaPanel.EncyclopediaPageContent { container = page, grid = page.gameObject.AddComponent<GridLayoutGroup>() };
        }

        // An entry's icon: its picture, tinted and covered while locked, with the badge of a new
        // entry, the frames of legendary and custom entries and what an achievement unlocks.
        private static EncyclopediaIcon EncyclopediaEntryIcon(EncyclopediaPersistency persistency, CharacterSkinUnlockPersistency skins)
        {
            // The cast holds because the prefab is made with a RectTransform component, which
            // takes the place of its plain Transform.
            var root = (RectTransform)EngineLoop.NewPrefab("Encyclopedia Icon", typeof(RectTransform)).transform;
            Button("Button", root);
            // The Unlockable object serves twice: as unlockableObject and as the holder of the
            // Image set in unlockableImageField.
            var unlockable = UI("Unlockable", root, Vector2.zero).gameObject;
            // Locked icons are tinted black. The overlay, backgrounds, borders, highlight and
            // badge are empty zero-size children, which the icon component receives by reference.
            return root.gameObject.AddComponent<EncyclopediaIcon>()
                .Set("skinPersistency", skins)
                .Set("persistency", persistency)
                .Set("iconField", UI("Icon", root, new Vector2(80f, 80f)).gameObject.AddComponent<Image>())
                .Set("LegendaryBorder", UI("Legendary Border", root, Vector2.zero).gameObject)
                .Set("LegendaryBackground", UI("Legendary Background", root, Vector2.zero).gameObject)
                .Set("CustomBorder", UI("Custom Border", root, Vector2.zero).gameObject)
                .Set("CustomBackground", UI("Custom Background", root, Vector2.zero).gameObject)
                .Set("HighLightObject", UI("Highlight", root, Vector2.zero).gameObject)
                .Set("NewEntryBubble", UI("New", root, Vector2.zero).gameObject)
                .Set("lockedColorTint", Color.black)
                .Set("lockedOverlay", UI("Locked", root, Vector2.zero).gameObject)
                .Set("lockedBackground", UI("Locked Background", root, Vector2.zero).gameObject)
                .Set("unlockableObject", unlockable)
                .Set("unlockableImageField", unlockable.AddComponent<Image>())
                .Set("selectedSkinObject", UI("Start Skin", root, Vector2.zero).gameObject);
        }

        // A category's tab: a toggle with the category's icon and the badge of its new entries.
        private static EncyclopediaCategoryTab EncyclopediaTab(EncyclopediaPersistency persistency)
        {
            var root = EngineLoop.NewPrefab("Category Tab", typeof(RectTransform));
            var toggle = root.AddComponent<Toggle>();
            var badge = UI("New", root.transform, Vector2.zero).gameObject;
            root.AddComponent<NewEncyclopediaEntryBubble>().Set("persistency", persistency).Set("NewEntryBubble", badge);
            var tab = root.AddComponent<EncyclopediaCategoryTab>().Set("imageField", UI("Icon", root.transform, new Vector2(60f, 60f)).gameObject.AddComponent<Image>());
            // The toggle's value changes drive HandleToggle. The NewEncyclopediaEntryBubble on the
            // same root gets the badge and the shared persistency.
            toggle.onValueChanged.AddListener(tab.HandleToggle);
            return tab;
        }
    }
}
