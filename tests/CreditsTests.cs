/*
 * Drives the main menu's credits walk through the engine loop and checks the shown name, the
 * camera's zoom, rotation and position, and which buttons are active. Each test loads the menu
 * with a fixed random seed, reads the credit list the manager holds, then advances game time in
 * measured steps. The walk is started either by clicking the credits button or by calling
 * InitiateCredits directly. Every assertion compares against the same credit array order.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CreditsTests : EngineTest
    {
        /// <summary>
        /// Seeds Unity's random generator before the scene loads, so any random picks the menu
        /// makes repeat across runs. The returned array is the order the walk visits, so index 0 is
        /// the first credit shown.
        /// </summary>
        private static GameCredit[] LoadMenu()
        {
            UnityEngine.Random.InitState(3);
            Load("Main Menu");
            return (GameCredit[])Start.Fields.Get(Find<CreditsManager>(), "deadlyDaysCredits");
        }

        private static Button ButtonNamed(string name)
        {
            // Inactive objects are included because the skip button starts hidden. Single throws
            // if the name is missing or used twice, which fails the test early.
            return Object.FindObjectsOfType<Button>(true).Single(b => b.name == name);
        }

        /// <summary>
        /// Read fresh on each use, so it always reflects the credit on screen at that moment.
        /// </summary>
        private static string ShownName => ((Text)Start.Fields.Get(Find<CreditDisplay>(), "NameField")).text;

        [Fact]
        public void OpeningTheCreditsWalksThroughThemAndSkipEndsThem()
        {
            var credits = LoadMenu();
            var camera = Camera.main;
            var startZoom = camera.orthographicSize;
            var menu = Find<CreditsMenu>();
            var open = ButtonNamed("Credits Button");
            var skip = ButtonNamed("Skip Button");
            EngineLoop.Run(0.5f);
            Assert.False(skip.gameObject.activeSelf);

            Start.Scenes.Click(open);
            EngineLoop.Run(1f);
            Assert.True(menu.IsExpanded);
            Assert.False(open.gameObject.activeSelf);
            Assert.True(skip.gameObject.activeSelf);
            Assert.Equal(credits[0].PersonName, ShownName);
            // One second after the click, the camera must have settled on the first credit's zoom
            // (within three decimals) and position (within 0.1 units).
            Assert.Equal(credits[0].FocusZoom, camera.orthographicSize, 3);
            Assert.True(Vector2.Distance(credits[0].InGameCharacter.position, camera.transform.position) < 0.1f);

            // Three seconds is the default focus time the other tests fall back to, so by now the
            // walk has moved to the second credit.
            EngineLoop.Run(3f);
            Assert.Equal(credits[1].PersonName, ShownName);

            Start.Scenes.Click(skip);
            EngineLoop.Run(1f);
            Assert.False(menu.IsExpanded);
            Assert.False(menu.transform.Find("Panel").gameObject.activeSelf);
            Assert.True(open.gameObject.activeSelf);
            Assert.False(skip.gameObject.activeSelf);
            // Skipping must return the camera to its starting zoom, zero roll and the origin in x
            // and y.
            Assert.Equal(startZoom, camera.orthographicSize, 3);
            Assert.Equal(0f, camera.transform.eulerAngles.z, 3);
            Assert.True(((Vector2)camera.transform.position).magnitude < 0.1f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void EachCreditStaysForItsFocusTimeAndTheWalkLoops()
        {
            var credits = LoadMenu();
            // Dwell time per credit is OverrideFocusTime when it is positive and 3 seconds
            // otherwise. For example, overrides of 0 and 5 give times of 3 and 5.
            var times = credits.Select(c => c.OverrideFocusTime > 0 ? c.OverrideFocusTime : 3f).ToArray();
            Find<CreditsManager>().InitiateCredits();
            var lines = (Text[])Start.Fields.Get(Find<CreditDisplay>(), "creditFields");

            // Stopping 0.1 seconds short of the first dwell time and then stepping 0.2 further
            // brackets the switch to the second credit from both sides.
            EngineLoop.Run(times[0] - 0.1f);
            Assert.Equal(credits[0].PersonName, ShownName);
            // The third text line is active only when the credit has more than two lines.
            Assert.Equal(credits[0].Credits.Length > 2, lines[2].gameObject.activeSelf);
            // DeltaAngle maps the camera's 0 to 360 z angle into -180 to 180, so a negative
            // FocusRotation can match. For example, 350 becomes -10.
            Assert.Equal(credits[0].FocusRotation, Mathf.DeltaAngle(0f, Camera.main.transform.eulerAngles.z), 1);
            EngineLoop.Run(0.2f);
            Assert.Equal(credits[1].PersonName, ShownName);
            Assert.Equal(credits[1].Credits.Length > 2, lines[2].gameObject.activeSelf);
            Assert.Equal(credits[1].Credits[0], lines[0].text);
            // The same bracketing around the second credit's end must land back on credit 0, so
            // the walk wraps after the second entry.
            EngineLoop.Run(times[1] - 0.2f);
            Assert.Equal(credits[1].PersonName, ShownName);
            EngineLoop.Run(0.2f);
            Assert.Equal(credits[0].PersonName, ShownName);
        }

        [Fact]
        public void OpeningAgainRestartsTheWalkInsteadOfRunningTwo()
        {
            var credits = LoadMenu();
            var manager = Find<CreditsManager>();
            var first = credits[0].OverrideFocusTime > 0 ? credits[0].OverrideFocusTime : 3f;
            manager.InitiateCredits();
            EngineLoop.Run(1f);
            // A walk left running from the first call would have switched at first seconds.
            // Elapsed time here is 1 + first - 0.2, so credit 0 still showing proves the restart
            // reset the timing.
            manager.InitiateCredits();
            EngineLoop.Run(first - 0.2f);
            Assert.Equal(credits[0].PersonName, ShownName);
            // Exactly one camera target must remain, so a restart replaces the walk's target
            // instead of adding another.
            Assert.Single(Camera.main.GetComponent<ProCamera2D>().CameraTargets);
        }
    }
}
