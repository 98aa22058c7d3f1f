/*
 * These tests run FileManager against real files in a SavedGames container folder under the user's
 * personal folder. Values set with the write flag reach disk during the following frames, and
 * loading reads lines of category;key;value. Lookups ignore the case of file, category and key.
 * The file also checks SaveData's formatting helpers and DashboardHelper's local gamer profile and
 * purchase screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class SaveDataTests
    {
        readonly GameFixture g;
        // The folder that src/IxmeRio.cs names for its FileManagerComponent.
        readonly string container = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SavedGames", "MinesweeperMayhem");
        public SaveDataTests(GameFixture fixture) { g = fixture; }

        [Fact]
        public void SetKeyWritesTheSaveFileOnUpdate()
        {
            g.Run(() =>
            {
                // The culture is switched to German around SetKey, where 0.5 would format as
                // "0,5". The file still holds "0.5", so values are written culture-independently;
                // the culture is restored before the frames run.
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                FileManager.SetKey("Written.sav", "Audio", "Name", "Ann", true);
                FileManager.SetKey("Written.sav", "Audio", "Gain", 0.5f, true);
                CultureInfo.CurrentCulture = culture;
                g.Frames(2);
                // The file is stored under a lower-case name, with one category;key;value line per
                // key and an empty line at the end.
                Assert.Equal("Audio;Name;Ann\nAudio;Gain;0.5\n\n", File.ReadAllText(Path.Combine(container, "written.sav")));
            });
        }

        [Fact]
        public void SaveAllFilesWritesOnlyFilesThatHoldKeys()
        {
            g.Run(() =>
            {
                // GetFile creates an empty entry, and SetKey with false changes only memory, so
                // nothing is on disk until SaveAllFiles.
                FileManager.GetFile("Empty.sav");
                FileManager.SetKey("Full.sav", "c", "k", "v", false);
                g.Frames(2);
                Assert.False(File.Exists(Path.Combine(container, "full.sav")));
                FileManager.SaveAllFiles();
                g.Frames(2);
                Assert.True(File.Exists(Path.Combine(container, "full.sav")));
                // SaveAllFiles writes full.sav but skips empty.sav, which holds no keys.
                Assert.False(File.Exists(Path.Combine(container, "empty.sav")));
            });
        }

        [Fact]
        public void SavedKeysAreReadBackFromTheContainer()
        {
            g.Run(() =>
            {
                // The line with four fields is skipped, and reading stops at the first empty line,
                // so "After" is never loaded and the file holds 2 keys.
                File.WriteAllText(Path.Combine(container, "loadme.sav"), "Cat;Key;Value\nbad;line;with;semicolon\nCat;Other;x\n\nCat;After;y\n");
                FileManager.LoadAllFiles();
                g.Frames(3);
                Assert.Equal("Value", FileManager.GetKey("LOADME.sav", "cat", "KEY"));
                Assert.Equal("x", FileManager.GetKey("loadme.sav", "Cat", "Other"));
                // Missing keys read as an empty string, and an unknown file gives an empty
                // collection.
                Assert.Equal("", FileManager.GetKey("loadme.sav", "Cat", "After"));
                Assert.Equal("", FileManager.GetKey("loadme.sav", "bad", "line"));
                Assert.Equal(2, FileManager.GetFile("LoadMe.sav").Count);
                Assert.Empty(FileManager.GetFile("nothing.sav"));
                FileManager.SetKey("LoadMe.sav", "Cat", "Key", "New", false);
                // SetKey without writing still updates the value read back at once, whatever the
                // case of the names.
                Assert.Equal("New", FileManager.GetKey("loadme.sav", "cat", "key"));
            });
        }

        [Fact]
        public void SaveDataFormatsKeysTextAndMissingValues()
        {
            // Category and key are lower-cased and joined with a backslash.
            Assert.Equal("audio\\volume", SaveData.DictionaryKeyFormat("Audio", "Volume"));
            // A value longer than fits is cut to its first 47 characters plus "...", so 60 a's
            // show as 47 a's and "...".
            Assert.Equal("f\\c\\k: " + new string('a', 47) + "...", new SaveData("f", "c", "k", new string('a', 60)).ToString());
            Assert.Equal("f\\c\\k: short", new SaveData("f", "c", "k", "short").ToString());
            Dictionary<string, SaveData> dict = new Dictionary<string, SaveData> { { "c\\k", new SaveData("f", "c", "k", "5") } };
            Assert.Equal("5", SaveData.ValueFromDictionary("c\\k", dict));
            // A key missing from the dictionary reads as "0".
            Assert.Equal("0", SaveData.ValueFromDictionary("c\\missing", dict));
        }

        [Fact]
        public void DashboardSignsInTheLocalProfileAndOpensTheMarketplace()
        {
            g.Run(() =>
            {
                // At first no gamer is signed in. GamerTag for a player who is not signed in gives
                // a fallback such as "Player Two".
                Assert.False(DashboardHelper.IsGamerSignedIn(PlayerIndex.One));
                Assert.Empty(Gamer.SignedInGamers);
                Assert.Equal("Player Two", DashboardHelper.GamerTag(PlayerIndex.Two));
                // Asking for player One's gamer signs in a local profile named after the OS user.
                Assert.NotNull(DashboardHelper.SignedInGamer(PlayerIndex.One));
                Assert.True(DashboardHelper.IsGamerSignedIn(PlayerIndex.One));
                Assert.Equal(Environment.UserName, DashboardHelper.GamerTag(PlayerIndex.One));
                Assert.True(DashboardHelper.ShowPurchaseScreen(PlayerIndex.One));
                Assert.True(Guide.IsTrialMode);
                // ShowPurchaseScreen succeeds for signed-in player One, with the game in trial
                // mode, and fails for player Three, who never signed in.
                Assert.False(DashboardHelper.ShowPurchaseScreen(PlayerIndex.Three));
            });
        }
    }
}
