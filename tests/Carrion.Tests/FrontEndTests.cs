/*
 * Drives the start, the intro and the main menu with keystrokes through GameDriver. It reads the
 * menu state's private fields by reflection to see sub-states the driver does not expose. The
 * narration level is stored as the TutorialLevel value under Key in the current user's registry.
 */
using System.Reflection;
using Carrion.MainStates;
using Xunit;

namespace Carrion.Tests
{
    /// <summary>
    /// The start, the intro and the main menu, driven by keys as a player drives them.
    /// </summary>
    public class FrontEndTests
    {
        const string Key = "HKEY_CURRENT_USER\\Software\\Fabrikam Studio\\Carrion\\";

        /// <summary>
        /// Finds only fields declared on the object's own runtime type; a name that is not found
        /// makes GetField return null and the call throw.
        /// </summary>
        static object Private(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void ToMenu(GameDriver g)
        {
            // Key steps three frames after the keystroke, and that is enough here for Escape to
            // leave the intro.
            g.Key("Escape");
            Assert.IsType<MainMenuState>(g.Current);
        }

        [Fact]
        public void StartPlaysTheIntroNarrationOverTime()
        {
            using (var g = new GameDriver())
            {
                Assert.IsType<IntroState>(g.Current);
                Assert.True(g.StepUntil(() => TutorialManager.NarrationTextList.Count > 0, 600));
                Assert.IsType<IntroState>(g.Current);
            }
        }

        [Fact]
        public void EscapeSkipsTheIntroToTheMenu()
        {
            using (var g = new GameDriver())
            {
                g.Step(30);
                ToMenu(g);
            }
        }

        [Fact]
        public void CreditsRollAndEscapeReturnsToTheMenu()
        {
            using (var g = new GameDriver())
            {
                ToMenu(g);
                // Down then Return opens the credits, held in the menu's Credits field; Escape
                // clears that field and the menu stays current.
                g.Key("Down", "Return");
                object credits = Private(g.Current, "Credits");
                Assert.IsType<CreditsState>(credits);
                Assert.True(g.StepUntil(() => (int)Private(credits, "nIndex") >= 1, 1500));
                g.Key("Escape");
                Assert.Null(Private(g.Current, "Credits"));
                Assert.IsType<MainMenuState>(g.Current);
            }
        }

        [Fact]
        public void StartGameSavesTheNarrationLevelAndFadesIntoTheGame()
        {
            using (var g = new GameDriver())
            {
                ToMenu(g);
                Microsoft.Win32.Registry.SetValue(Key, "TutorialLevel", "3");
                g.Current.Enter(new Microsoft.Xna.Framework.GameTime());
                g.Key("Return", "Down", "Down", "Down", "Return");
                // Starting the game has written "0" over the 3 set above.
                Assert.Equal("0", (string)Microsoft.Win32.Registry.GetValue(Key, "TutorialLevel", null));
                Assert.True(g.StepUntil(() => g.Current is InGameState, 400));
            }
            // A new game's menu replaces the 2 set here with the saved 0, which the narration menu
            // shows as index 3.
            Globals.NarrationLevel = 2;
            using (var g = new GameDriver())
            {
                ToMenu(g);
                Assert.Equal(0, Globals.NarrationLevel);
                Assert.Equal(3, ((Menu)Private(g.Current, "NarrationMenu")).SelectedIndex);
            }
        }

        [Fact]
        public void ExitClosesTheProgram()
        {
            using (var g = new GameDriver())
            {
                ToMenu(g);
                // The item two steps down closes the program.
                g.Key("Down", "Down", "Return");
                Assert.True(g.Exited);
            }
        }
    }
}
