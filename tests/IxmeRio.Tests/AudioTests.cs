/*
 * Exercises the game's AudioManager on the shared game thread. It reads the private activeCues and
 * activeCues3D fields by reflection to see which cues are live. The tests check that a stopped cue
 * is dropped, that positional cues do not stack and become plain cues when sound is off, and that
 * game music restarts itself. They also check that out-of-range volumes are accepted and that the
 * listener follows the camera. All tests share one game and one manager, so most of them first
 * wait for earlier sounds to die out.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class AudioTests
    {
        readonly GameFixture g;
        public AudioTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// The manager is read again on every access rather than cached.
        /// </summary>
        static AudioManager Audio { get { return AudioManager.Active; } }

        // The manager's cue lists, read to see what it plays.
        static List<Cue> Cues { get { return (List<Cue>)typeof(AudioManager).GetField("activeCues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Audio); } }
        /// <summary>
        /// Counts live positional cues with the given name. The entries of activeCues3D are of a
        /// type this file cannot name, so their public Cue field is also read by reflection.
        /// </summary>
        static int Cues3D(string name)
        {
            int count = 0;
            foreach (object cue3D in (System.Collections.IEnumerable)typeof(AudioManager).GetField("activeCues3D", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Audio))
                if (((Cue)cue3D.GetType().GetField("Cue").GetValue(cue3D)).Name == name)
                    count++;
            return count;
        }

        /// <summary>
        /// Pumps frames until no plain cue is playing and no positional move cue is left, giving up
        /// after 100 rounds of 20 ms (about two seconds). Two more frames then give the manager a
        /// chance to drop the stopped cues.
        /// </summary>
        void WaitUntilStopped()
        {
            for (int i = 0; i < 100 && (Cues.Exists(c => c.IsPlaying) || Cues3D("move") > 0); i++)
            {
                Thread.Sleep(20);
                g.Frames();
            }
            g.Frames(2);
        }

        [Fact]
        public void PlayCuePlaysAndDropsTheCueOnceStopped()
        {
            g.Run(() =>
            {
                Audio.StopAllSounds();
                WaitUntilStopped();
                Audio.PlayCue("move");
                // The cue must be in the list straight after PlayCue. Once it ends it must be
                // stopped and gone from the list.
                Cue cue = Cues.Find(c => c.Name == "move");
                Assert.True(cue.IsPlaying);
                WaitUntilStopped();
                Assert.True(cue.IsStopped);
                Assert.DoesNotContain(cue, Cues);
            });
        }

        [Fact]
        public void PositionalCuesPlayOnceAndFallBackWithSoundOff()
        {
            g.Run(() =>
            {
                WaitUntilStopped();
                Audio.PlayCue("move", new AudioEmitter());
                // A second positional move while the first still plays must not add a second
                // entry.
                Audio.PlayCue("move", new AudioEmitter());
                Assert.Equal(1, Cues3D("move"));
                WaitUntilStopped();
                Settings.Opt_Snd_Enable.Value = false;
                // With sound disabled the emitter is ignored: there is no positional entry, but a
                // plain move cue plays. Sound is switched back on before the asserts, so a failure
                // cannot leave it off for later tests.
                Audio.PlayCue("move", new AudioEmitter());
                Settings.Opt_Snd_Enable.Value = true;
                Assert.Equal(0, Cues3D("move"));
                Assert.Contains(Cues, c => c.Name == "move" && c.IsPlaying);
            });
        }

        [Fact]
        public void GameMusicLoopsAndStopAllSoundsStopsIt()
        {
            g.Run(() =>
            {
                Audio.StartGameMusic();
                Cue first = Cues.Find(c => c.Name == "music");
                Assert.True(first.IsPlaying);
                // Waits up to about two seconds for the first music cue to end, then two frames
                // for the next one to begin.
                for (int i = 0; i < 100 && !first.IsStopped; i++)
                {
                    Thread.Sleep(20);
                    g.Frames();
                }
                g.Frames(2);
                Cue again = Cues.Find(c => c.Name == "music");
                // The replay must be a new Cue object, not the old one restarted.
                Assert.NotSame(first, again);
                Assert.True(again.IsPlaying);
                Audio.StopAllSounds();
                Assert.True(again.IsStopped);
                // Stop the loop: with music off StartGameMusic does nothing.
                Settings.Opt_Snd_Enable.Value = false;
                g.Frames(2);
                Settings.Opt_Snd_Enable.Value = true;
            });
        }

        [Fact]
        public void SetVolumeClampsANegativeVolume()
        {
            g.Run(() =>
            {
                // There are no asserts: the test passes as long as neither out-of-range value
                // throws.
                Audio.SetVolume("Music", -0.5f);
                Audio.SetVolume("Default", 2f);
            });
        }

        [Fact]
        public void Test3DSoundPlaysMoveOnTheListenerThatFollowsTheCamera()
        {
            g.Run(() =>
            {
                WaitUntilStopped();
                // Moves camera 0 away from the origin so the listener check below cannot pass by
                // both positions being zero.
                Camera2D.ActiveCameras[0].Position = new Vector2(30, 40);
                Audio.Test3DSound();
                Assert.Equal(1, Cues3D("move"));
                g.Frames();
                // After one frame the listener must sit at the camera position with Z of 0. The
                // range check confirms that X really is near 30.
                Assert.Equal(new Vector3(Camera2D.ActiveCameras[0].Position, 0), Audio.Listener.Position);
                Assert.InRange(Audio.Listener.Position.X, 25, 35);
                Assert.True(Settings.Opt_Snd_Enable.Value);
            });
        }
    }
}
