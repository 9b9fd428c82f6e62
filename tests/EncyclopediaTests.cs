/*
 * Opens the encyclopedia from the main menu with one entry pre-saved and one achievement unlocked.
 * It checks the achievements page, the info bubble, the New markers on icons and tabs, and
 * switching tabs. Closing the book must write every viewed entry back under the enc save key as
 * Seen. Icons gathers both pages left page first, so icon indices follow the book's reading order.
 */
using System.Collections.Generic;
using System.Linq;
using PS.SaveX;
using PS.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EncyclopediaTests : EngineTest
    {
        [Fact]
        public void TheEncyclopediaShowsEachTabsEntriesWithTheUnlockedOnesInDetailAndSavesWhatWasSeen()
        {
            ((ES3SaveFile)SaveFactory.SaveFile).ES.Save("enc", new Dictionary<string, int> { ["finish_tutorial"] = 1 });
            // One entry comes from the save, the other is unlocked through the platform, giving 2
            // of 28 unlocked.
            SocialAccess.Instance.UnlockAchievement("achievements.survive_night");
            Load("Main Menu");
            Start.Scenes.Click(GameObject.Find("Encyclopedia"));
            EngineLoop.Run(1f);

            var book = Find<EncyclopediaPanel>();
            var bubble = Find<EncyclopediaInfoBubble>();
            Assert.Equal("ACHIEVEMENTS", Text(book, "Title"));
            Assert.Equal("2/28 unlocked", Text(book, "Unlocked"));
            var icons = Icons(book).Take(4).ToArray();
            // The two unlocked entries lead the page. The first, already shown in the bubble,
            // carries no New marker, while the second still does, and the two locked ones show
            // their lock.
            Assert.Equal(new[] { "survive_night", "finish_tutorial", "stockpile_food", "kill_walkers" }, icons.Select(i => i.MyEntry.Id));
            Assert.Equal(new[] { false, false, true, true }, icons.Select(i => i.transform.Find("Locked").gameObject.activeSelf));
            Assert.Equal(new[] { false, true, false, false }, icons.Select(i => i.transform.Find("New").gameObject.activeSelf));
            var tabs = book.GetComponentsInChildren<EncyclopediaCategoryTab>();
            Assert.True(tabs[0].transform.Find("New").gameObject.activeSelf);
            Assert.Equal("NIGHT OWL", Text(bubble, "Title"));

            // Viewing the second icon clears its New marker, after which the first tab has no New
            // marker left.
            Start.Scenes.Click(icons[1].MyButton);
            EngineLoop.Run(1f);
            Assert.Equal("GRADUATE", Text(bubble, "Title"));
            Assert.Equal("FINISH THE TUTORIAL", Text(bubble, "Description"));
            Assert.False(icons[1].transform.Find("New").gameObject.activeSelf);
            Assert.False(tabs[0].transform.Find("New").gameObject.activeSelf);

            Start.Scenes.Click(tabs[1].gameObject);
            EngineLoop.Run(1f);
            Assert.Equal("ZOMBIES", Text(book, "Title"));
            Assert.Equal("0/3 unlocked", Text(book, "Unlocked"));
            // The zombies tab has nothing unlocked, so the bubble shows LOCKED.
            Assert.Equal("LOCKED", Text(bubble, "Title"));
            Start.Scenes.Click(tabs[2].gameObject);
            EngineLoop.Run(1f);
            Assert.Equal("WEAPONS", Text(book, "Title"));
            Assert.Equal("0/11 unlocked", Text(book, "Unlocked"));
            // The pistol must appear exactly once across both pages.
            Assert.Single(Icons(book), i => i.MyEntry.Id == "pistol");

            Start.Scenes.Click(book.transform.Find("Close").gameObject);
            EngineLoop.Run(1f);
            Assert.False(book.gameObject.activeSelf);
            // Both viewed entries are saved as Seen when the book closes.
            var saved = ((ES3SaveFile)SaveFactory.SaveFile).ES.Load<Dictionary<string, int>>("enc");
            Assert.Equal((int)EncyclopediaUnlockState.Seen, saved["survive_night"]);
            Assert.Equal((int)EncyclopediaUnlockState.Seen, saved["finish_tutorial"]);
            Assert.Empty(EngineLoop.Errors);
        }

        private static EncyclopediaIcon[] Icons(EncyclopediaPanel book)
        {
            return book.transform.Find("Left Page").GetComponentsInChildren<EncyclopediaIcon>()
                .Concat(book.transform.Find("Right Page").GetComponentsInChildren<EncyclopediaIcon>()).ToArray();
        }

        private static string Text(Component owner, string child)
        {
            return owner.transform.Find(child).GetComponent<TextMeshProUGUI>().text;
        }
    }
}
