/*
 * Drives the active UI's developer console, both through faked keystrokes from the fixture and
 * through RunCommand directly, and checks what lands in its History. It covers F1 toggling, typing
 * with Enter, Backspace, Tab completion of commands and cvar names, and the cvar commands with
 * case-insensitive lookup and their error lines. It also covers repeat counting of lines and the
 * CVar and Settings rules. Every test that opens the console closes it again with F1, so the next
 * test finds it hidden.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class ConsoleTests
    {
        readonly GameFixture g;
        public ConsoleTests(GameFixture fixture) { g = fixture; }

        static ConsoleDev Console { get { return UI.ActiveUI.Console; } }
        /// <summary>
        /// Text of the newest history entry; it throws if the history is empty.
        /// </summary>
        static string LastLine { get { return Console.History[Console.History.Count - 1].Value; } }

        /// <summary>
        /// F1 toggles the console, so it is tapped only when the console is hidden. The input is
        /// then reset to the bare backslash that commands begin with.
        /// </summary>
        void Open()
        {
            if (!Console.Visible.Value)
                g.Tap(GameFixture.F1);
            Console.InputLine = "\\";
        }

        [Fact]
        public void F1ShowsAndHidesTheConsole()
        {
            g.Run(() =>
            {
                Open();
                Assert.True(Console.Visible.Value);
                g.Tap(GameFixture.F1);
                Assert.False(Console.Visible.Value);
            });
        }

        [Fact]
        public void TypedHelpAndEnterListsTheCommands()
        {
            g.Run(() =>
            {
                Open();
                g.Type("help");
                // Each tapped character is appended after the backslash. Enter runs the line and
                // leaves only the backslash.
                Assert.Equal("\\help", Console.InputLine);
                g.Tap(GameFixture.Enter);
                Assert.Equal("\\", Console.InputLine);
                Assert.Contains(Console.History, l => l.Value == "Console Commands:");
                // \makechar is expected on the very last line the help command writes.
                Assert.Contains("\\makechar", LastLine);
                g.Tap(GameFixture.F1);
            });
        }

        [Fact]
        public void CVarCommandsFindNamesWithoutCaseAndReportUnknownOnes()
        {
            g.Run(() =>
            {
                // The lookup ignores case, but the reply uses the cvar's own spelling of its name.
                Console.RunCommand("\\showcvar opt_camera_SHAKE");
                Assert.True(Settings.Opt_Camera_Shake.Visible);
                Assert.Equal("CVar Visible: Opt_Camera_Shake", LastLine);
                Console.RunCommand("\\hidecvar OPT_camera_shake");
                Assert.False(Settings.Opt_Camera_Shake.Visible);
                Console.RunCommand("\\showcvar nothing");
                Assert.Equal("CVar 'nothing' not found", LastLine);
                Console.RunCommand("\\hidecvar nothing");
                Assert.Equal("CVar 'nothing' not found", LastLine);

                int changes = 0;
                // A new CVar registers itself, which is how setcvar finds this one. The changes
                // counter tallies OnValueChange raises, and one set must raise exactly one.
                CVar<int> cvar = new CVar<int>(4, "Test_SetMe");
                cvar.OnValueChange += (sender, e) => changes++;
                Console.RunCommand("\\setcvar test_setme 9");
                Assert.Equal(1, changes);
                Assert.Equal("CVar 'Test_SetMe' attempted set to '9'.", LastLine);
                Console.RunCommand("\\setcvar nothing 9");
                Assert.Equal("CVar 'nothing' not found", LastLine);

                // cvarlist writes exactly one line per registered cvar, and each line equals that
                // cvar's DrawString.
                int before = Console.History.Count;
                Console.RunCommand("\\cvarlist");
                Assert.Equal(CVarBase.AllCVars.Count, Console.History.Count - before);
                Assert.Equal(cvar.DrawString(), Console.History.Find(l => l.Value.StartsWith("Test_SetMe")).Value);
            });
        }

        [Fact]
        public void MissingArgumentsAndUnknownCommandsAreReported()
        {
            g.Run(() =>
            {
                Console.RunCommand("\\showcvar");
                Assert.Equal("Syntax error. Usage: \\showcvar myCVar", LastLine);
                Console.RunCommand("\\hidecvar");
                Assert.Equal("Syntax error. Usage: \\hidecvar myCVar", LastLine);
                // setcvar given a name but no value is a syntax error.
                Console.RunCommand("\\setcvar Sys_XBox");
                Assert.StartsWith("Syntax error. Usage: \\setcvar", LastLine);
                Console.RunCommand("\\nope");
                Assert.StartsWith("Unknown command: \\nope", LastLine);
                Console.RunCommand("\\camerapos");
                // camerapos writes camera 0's position directly after the label, with no space.
                Assert.Equal("Camera 0 Position:" + Camera2D.ActiveCameras[0].Position, LastLine);
            });
        }

        [Fact]
        public void RepeatedLinesCountUpInTheWindow()
        {
            g.Run(() =>
            {
                // The two texts differ only by a newline versus a space, yet they must count as
                // one repeated line: the entry's IntTag becomes 2 and the window shows an x2
                // suffix.
                Console.AddLine("twice\nover");
                Console.AddLine("twice over");
                Assert.Equal(2, Console.History[Console.History.Count - 1].IntTag);
                Assert.Contains(Console.Window.Lines, l => l.Value == "twice over x2");
            });
        }

        [Fact]
        public void BackspaceRemovesACharacter()
        {
            g.Run(() =>
            {
                Open();
                g.Type("ab");
                // Backspace deletes the last typed character, leaving the backslash and a.
                g.Tap(GameFixture.Backspace);
                Assert.Equal("\\a", Console.InputLine);
                g.Tap(GameFixture.F1);
            });
        }

        [Fact]
        public void TabCompletesTheFirstSuggestion()
        {
            g.Run(() =>
            {
                Open();
                // Each case sets the line and runs a frame before Tab. A first word completes to a
                // command, and a later word completes to a cvar name matched without regard to
                // case.
                Console.InputLine = "\\sh";
                g.Frames();
                g.Tap(GameFixture.Tab);
                Assert.Equal("\\showcvar", Console.InputLine);
                Console.InputLine = "\\showcvar opt_cam";
                g.Frames();
                g.Tap(GameFixture.Tab);
                Assert.Equal("\\showcvar Opt_Camera_Shake", Console.InputLine);
                // A prefix already in the right case completes to the same name.
                Console.InputLine = "\\showcvar Opt_Cam";
                g.Frames();
                g.Tap(GameFixture.Tab);
                Assert.Equal("\\showcvar Opt_Camera_Shake", Console.InputLine);
                g.Tap(GameFixture.F1);
            });
        }

        [Fact]
        public void CVarsRegisterRaiseChangesAndDrawTheirValue()
        {
            // Runs off the game thread: a CVar needs no running game.
            CVar<int> cvar = new CVar<int>(3, "Test_Drawn");
            Assert.Contains(cvar, CVarBase.AllCVars);
            object sender = null;
            cvar.OnValueChange += (s, e) => sender = s;
            // Setting the value it already holds still raises OnValueChange, with the cvar itself
            // as sender.
            cvar.Value = 3;
            Assert.Same(cvar, sender);
            // DrawString is the name, a colon, a space and the value; ValueAsString is the value
            // alone.
            Assert.Equal("Test_Drawn: 3", cvar.DrawString());
            Assert.Equal("3", cvar.ValueAsString());
        }

        [Fact]
        public void SettingsStartupValuesAndSortedCVarsInDeveloperMode()
        {
            g.Run(() =>
            {
                // Each value is first set opposite to what Initialize must restore, so every
                // assert proves that Initialize wrote it.
                Settings.Opt_Input_Vibrate.Value = false;
                Settings.Opt_Snd_EnableMusic.Value = false;
                Settings.Sys_XBox.Value = false;
                Settings.Sys_DeveloperMode.Value = true;
                Settings.Initialize();
                Assert.True(Settings.Opt_Input_Vibrate.Value);
                Assert.True(Settings.Opt_Snd_EnableMusic.Value);
                Assert.True(Settings.Sys_XBox.Value);
                Assert.False(Settings.Sys_DeveloperMode.Value);
                // After Initialize, AllCVars must be ordered by Name under string.Compare.
                for (int i = 1; i < CVarBase.AllCVars.Count; i++)
                    Assert.True(string.Compare(CVarBase.AllCVars[i - 1].Name, CVarBase.AllCVars[i].Name) <= 0);
            });
        }
    }
}
