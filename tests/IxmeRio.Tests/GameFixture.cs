using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxmeRio.Tests
{
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    /// <summary>
    /// Starts the one game of this process on its own thread (MonoGame keeps to the thread that
    /// made it) with two virtual gamepads that record their rumble, HOME in a new temporary folder
    /// and the output folder as the current directory. Tests hand their work to that thread with Run.
    /// </summary>
    public class GameFixture
    {
        public const int F1 = 0x4000003A, LeftShift = 0x400000E1, LeftAlt = 0x400000E2, Enter = 13, Tab = 9, Backspace = 8;
        public const int ButtonA = 0, ButtonB = 1, ButtonX = 2, ButtonY = 3, LeftShoulder = 9, RightShoulder = 10, DPadUp = 11, DPadDown = 12;
        /// <summary>The colour of the placeholder texture "default".</summary>
        public static readonly Color Orange = new Color(255, 128, 0);
        public const int AxisLeftX = 0, AxisLeftY = 1, AxisLeftTrigger = 4, AxisRightTrigger = 5;
        /// <summary>The left and right motor strengths each pad was last driven at.</summary>
        public static readonly Vector2[] Motors = new Vector2[2];

        public global::IxmeRio.IxmeRio Game;
        public readonly string Home = Path.Combine(Path.GetTempPath(), "ixmerio-tests-" + Environment.ProcessId);
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly IntPtr[] pads = new IntPtr[2];
        object platform;
        MethodInfo pumpEvents;

        /// <summary>SDL_VirtualJoystickDesc, version 1.</summary>
        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort Version, Type, Axes, Buttons, Hats, VendorId, ProductId, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLed, SendEffect;
        }
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int RumbleCallback(IntPtr pad, ushort left, ushort right);
        static readonly RumbleCallback rumble = (pad, left, right) => { Motors[(int)pad] = new Vector2(left, right) / 65535f; return 0; };

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_PushEvent(byte[] sdlEvent);

        public GameFixture()
        {
            // The storage stand-in keeps its containers in the user's documents folder.
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                Game = new global::IxmeRio.IxmeRio { IsFixedTimeStep = false, InactiveSleepTime = TimeSpan.Zero };
                for (int i = 0; i < pads.Length; i++)
                {
                    VirtualJoystickDesc desc = new VirtualJoystickDesc { Version = 1, Type = 1, Axes = 6, Buttons = 15, UserData = (IntPtr)i, Rumble = Marshal.GetFunctionPointerForDelegate(rumble) };
                    pads[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
                    Axis(AxisLeftTrigger, 0, i);
                    Axis(AxisRightTrigger, 0, i);
                }
                platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
                pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
                Frames(3);
            });
        }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>Hands the queued SDL events to MonoGame, as its run loop does, then runs a frame.</summary>
        public void Frames(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                pumpEvents.Invoke(platform, null);
                Game.RunOneFrame();
            }
        }

        /// <summary>Queues an SDL key event; the next frame sees it.</summary>
        public void Key(int keycode, bool down)
        {
            byte[] e = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(e, 0);
            e[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(keycode).CopyTo(e, 20);
            SDL_PushEvent(e);
        }

        /// <summary>Presses and releases a key, a frame each.</summary>
        public void Tap(int keycode)
        {
            Key(keycode, true);
            Frames();
            Key(keycode, false);
            Frames();
        }

        public void Type(string text)
        {
            foreach (char c in text)
                Tap(c);
        }

        /// <summary>
        /// Runs a frame on a cleared screen and reads back what it drew. With alone, the frame's
        /// picture is cleared again and only alone's drawing, inside one SpriteBatch pass, is read.
        /// </summary>
        public Color[] Drawn(Action alone = null)
        {
            GraphicsDevice device = Game.GraphicsDevice;
            Color[] pixels = new Color[device.PresentationParameters.BackBufferWidth * device.PresentationParameters.BackBufferHeight];
            Hook clear = new Hook(Game, int.MinValue, () => device.Clear(Color.Black));
            Hook read = new Hook(Game, int.MaxValue, () =>
            {
                if (alone != null)
                {
                    device.Clear(Color.Black);
                    global::IxmeRio.IxmeRio.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
                    alone();
                    global::IxmeRio.IxmeRio.spriteBatch.End();
                }
                device.GetBackBufferData(pixels);
            });
            bool cursorShown = UI.ActiveUI.Cursor.Show;
            UI.ActiveUI.Cursor.Show = false;
            Game.Components.Add(clear);
            Game.Components.Add(read);
            Frames();
            Game.Components.Remove(clear);
            Game.Components.Remove(read);
            UI.ActiveUI.Cursor.Show = cursorShown;
            return pixels;
        }

        public Color Pixel(Color[] pixels, float x, float y)
        {
            return pixels[(int)y * Game.GraphicsDevice.PresentationParameters.BackBufferWidth + (int)x];
        }

        class Hook : DrawableGameComponent
        {
            readonly Action action;
            public Hook(Game game, int order, Action action) : base(game) { DrawOrder = order; this.action = action; }
            public override void Draw(GameTime gameTime) { action(); }
        }

        public void Button(int button, bool down, int player = 0) { SDL_JoystickSetVirtualButton(pads[player], button, (byte)(down ? 1 : 0)); }

        /// <summary>
        /// A stick axis from -1 to 1 (SDL's Y axes are positive downward), or a trigger from 0 to 1,
        /// which SDL reads over the axis' whole range.
        /// </summary>
        public void Axis(int axis, float value, int player = 0)
        {
            SDL_JoystickSetVirtualAxis(pads[player], axis, (short)(axis >= AxisLeftTrigger ? value * 65535 - 32768 : value * 32767));
        }
    }
}
