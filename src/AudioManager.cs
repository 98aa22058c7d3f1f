using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

namespace IxmeRio
{
    /// <summary>
    /// Audio manager: Provides an object which handles and coordinates any and
    /// all audio functionality in a game.  This includes wrapping the AudioEngine,
    /// SoundBanks, and WaveBank objects.  As a GameComponent, this provides
    /// simple addition into a game and mechanisms for updating active audio in a
    /// 3D environment.
    /// </summary>
    public class AudioManager : GameComponent
    {
        /// <summary>
        /// The audio manager singleton
        /// </summary>
        public static AudioManager Active;

        /// <summary>
        /// Reference to the AudioEngine object
        /// </summary>
        AudioEngine audioEngine;

        /// <summary>
        /// Reference to the WaveBank object
        /// </summary>
        WaveBank waveBank;

        /// <summary>
        /// Reference to the SoundBank object
        /// </summary>
        SoundBank soundBank;

        /// <summary>
        /// Toggle whether the music should loop when it ends
        /// </summary>
        bool bLoopMusic;

        public AudioListener Listener
        {
            get { return listener; }
        }
        /// <summary>
        /// Reference to the AudioListener
        /// </summary>
        AudioListener listener = new AudioListener();
        AudioEmitter emitter = new AudioEmitter();

        /// <summary>
        /// List of Cues currently being played
        /// </summary>
        /// <remarks>We're using a List<T> so we can remove inactive Cues</remarks>
        List<Cue3D> activeCues3D = new List<Cue3D>();
        Stack<Cue3D> cuePool3D = new Stack<Cue3D>();

        List<Cue> activeCues = new List<Cue>();
        Stack<Cue> cuePool = new Stack<Cue>();

        /// <summary>
        /// Constructor; the first instance becomes the active audio manager
        /// </summary>
        /// <param name="game"></param>
        public AudioManager(Game game)
            : base(game)
        {
            // Only the first AudioManager constructed becomes Active. Later instances never
            // replace it, so static callers keep reaching the first one.
            if (Active == null)
                Active = this;
        }

        /// <summary>
        /// Activates the audio manager
        /// </summary>
        public override void Initialize()
        {
            // The sound banks take the engine in their constructors, so the engine has to be
            // created first.
            audioEngine = new AudioEngine("Content\\Sound\\mmsound.xgs");
            soundBank = new SoundBank(audioEngine, "Content\\Sound\\Sound Bank.xsb");
            waveBank = new WaveBank(audioEngine, "Content\\Sound\\Wave Bank.xwb");
            base.Initialize();
        }

        public void SetVolume(string Category, float Volume)
        {
            // The volume is clamped to 0..1 before it reaches the category. For example, 1.5
            // becomes 1 and -0.2 becomes 0.
            Volume = MathHelper.Clamp(Volume, 0, 1);
            audioEngine.GetCategory(Category).SetVolume(Volume);
        }

        /// <summary>
        /// Cleans up the AudioEngine and WaveBank when the component is shut down
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // The banks are disposed before the engine they were created from.
                    soundBank.Dispose();
                    waveBank.Dispose();
                    audioEngine.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Updates all the currently played sounds, culling and updating
        /// all Cues that are active
        /// </summary>
        /// <param name="gameTime">Current game time</param>
        public override void Update(GameTime gameTime)
        {
            // With sound disabled, 3D cues are not updated and music is not restarted. Plain cues
            // are still culled and the engine is still updated.
            if (Settings.Opt_Snd_Enable.Value)
            {
                // The listener follows the first active camera. With no camera, the listener keeps
                // its last position.
                if (Camera2D.ActiveCameras != null && Camera2D.ActiveCameras.Count > 0 && Camera2D.ActiveCameras[0] != null)
                {
                    Listener.Position = new Vector3(Camera2D.ActiveCameras[0].Position.X, Camera2D.ActiveCameras[0].Position.Y, 0);
                    Listener.Forward = Camera2D.ActiveCameras[0].View.Forward;
                    Listener.Velocity = Vector3.Zero;
                    Listener.Up = Vector3.Up;
                }

                // The index only advances when a cue is kept, because RemoveAt shifts the next cue
                // into the current slot.
                for (int index = 0; index < activeCues3D.Count; )
                {
                    var cue = activeCues3D[index];
                    if (cue.Cue.IsStopped)
                    {
                        // A stopped cue is disposed, and its Cue3D wrapper goes back to the pool
                        // for reuse.
                        cue.Cue.Dispose();
                        cuePool3D.Push(cue);
                        activeCues3D.RemoveAt(index);
                    }
                    else
                    {
                        Apply3D(cue);
                        index++;
                    }
                }

                // Music loops by starting "music" again once no cue of that name is active in
                // either list.
                if (bLoopMusic && !IsInCue("music"))
                    PlayCue("music");
            }

            // Plain cues are culled the same way as the 3D ones.
            for (int index = 0; index < activeCues.Count; )
            {
                var cue = activeCues[index];
                if (cue.IsStopped)
                {
                    cue.Dispose();
                    cuePool.Push(cue);
                    activeCues.RemoveAt(index);
                }
                else
                    index++;
            }

            // The engine must be updated every frame for cues to progress.
            audioEngine.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// Plays a cue based on its name located in the sound banks.
        /// </summary>
        /// <param name="cueName"></param>
        public void PlayCue(string cueName, AudioEmitter emitter)
        {
            // With sound disabled, this falls back to the non-positional overload.
            if (Settings.Opt_Snd_Enable.Value)
            {
                // Any failure here is swallowed, and the cue is not added to the active list.
                try {
                    // A cue whose name is already playing is not started again, so duplicates are
                    // dropped.
                    if (IsInCue(cueName))
                        return;

                    Cue3D cue;
                    if (cuePool3D.Count > 0)
                        cue = cuePool3D.Pop();
                    else
                        cue = new Cue3D();

                    cue.Cue = soundBank.GetCue(cueName);
                    cue.Emitter = emitter;
                    // Position is applied before Play so the cue starts at the emitter's location.
                    Apply3D(cue);
                    cue.Cue.Play();

                    activeCues3D.Add(cue);
                } catch {
                }
            }
            else
                PlayCue(cueName);
        }

        /// <summary>
        /// This is a linear search by cue name over both the 3D and the plain active lists.
        /// </summary>
        private bool IsInCue(string name)
        {
            foreach (Cue3D c in activeCues3D)
                if (c.Cue.Name == name)
                    return true;
            foreach (Cue c in activeCues)
                if (c.Name == name)
                    return true;

            return false;
        }
        
        public void PlayCue(string cueName)
        {
            Cue next;
            if (cuePool.Count > 0)
                next = cuePool.Pop();
            next = soundBank.GetCue(cueName);
            next.Play();
            activeCues.Add(next);
        }

        public void StartGameMusic()
        {
            if (Settings.Opt_Snd_Enable.Value && Settings.Opt_Snd_EnableMusic.Value)
            {
                StopAllSounds();
                PlayCue("music");
                bLoopMusic = true;
            }
        }

        /// <summary>
        /// Only plain cues are stopped here; positional cues keep playing.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (Cue cue in activeCues)
                cue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// The values are copied into the shared emitter field before applying. Any failure leaves
        /// the cue unchanged.
        /// </summary>
        private void Apply3D(Cue3D cue3D)
        {
            try {
                emitter.Position = cue3D.Emitter.Position;
                emitter.Forward = cue3D.Emitter.Forward;
                emitter.Up = cue3D.Emitter.Up;
                emitter.Velocity = cue3D.Emitter.Velocity;

                cue3D.Cue.Apply3D(listener, emitter);
            } catch {
            }
        }

        /// <summary>
        /// Any exception that escapes PlayCue turns sound off for the rest of the session.
        /// </summary>
        public void Test3DSound()
        {
            try {
                PlayCue("move", new AudioEmitter());
            } catch {
                Settings.Opt_Snd_Enable.Value = false;
            }
        }

        /// <summary>
        /// Pairs a cue with the emitter whose position it follows.
        /// </summary>
        private class Cue3D
        {
            public Cue Cue;
            public AudioEmitter Emitter;
        }
    }
}
