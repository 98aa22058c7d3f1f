/*
 * Checks the game's helper types, most of them built directly without the game thread. It covers
 * RVarFloat stepping and the RVar net-change flag, the order in which Map calls its assets, Line
 * geometry and intersection, height-plane smoothing, and the Tools angle, colour, text and
 * conversion helpers. It also covers random ranges and Stopwatch. Only the cursor ray test uses
 * the running game, because it reads the active UI's cursor. The expected values are worked out by
 * hand, so each assert doubles as an example of the helper's arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class HelperTests
    {
        readonly GameFixture g;
        public HelperTests(GameFixture fixture) { g = fixture; }

        [Fact]
        public void RVarFloatMovesTowardItsTargetAndLandsOnIt()
        {
            // SetValueDef sets a target, not the value. The test expects fixed steps of a tenth of
            // the starting gap per Update: 0 to 10 reads 1 after one update and lands on 10 after
            // ten.
            RVarFloat value = new RVarFloat(0);
            value.SetValueDef(10);
            value.Update();
            Assert.Equal(1, value.Value, 4);
            for (int i = 0; i < 9; i++)
                value.Update();
            Assert.Equal(10, value.Value, 3);
            // At 0.3 the step toward 20 is 3: 13, 16, 19, and then the fourth update stops at 20
            // instead of 22. Further updates hold it there.
            value.NetPhaseAvg = 0.3f;
            value.SetValueDef(20);
            for (int i = 0; i < 4; i++)
                value.Update();
            Assert.Equal(20, value.Value, 3);
            value.Update();
            Assert.Equal(20, value.Value, 3);
            // Puts the rate back to 0.1, since the same value is reused below.
            value.NetPhaseAvg = 0.1f;

            // SetValueInstant jumps straight to the value with no stepping.
            value.SetValueInstant(3);
            Assert.Equal(3, value.Value);
            // Two SetValueAdd calls of 2 accumulate, so from 3 the value settles at 7, not 5.
            value.SetValueAdd(2);
            value.SetValueAdd(2);
            for (int i = 0; i < 10; i++)
                value.Update();
            Assert.Equal(7, value.Value, 3);
            // A fresh value starting at 2 settles at 5 after adding 3, so the amount is added to
            // the current value.
            RVarFloat started = new RVarFloat(2);
            started.SetValueAdd(3);
            for (int i = 0; i < 10; i++)
                started.Update();
            Assert.Equal(5, started.Value, 3);
            // SetValueLocal(0) then one Update moves 7 down by a tenth of the gap, 0.7, to 6.3.
            value.SetValueLocal(0);
            value.Update();
            Assert.Equal(6.3f, value.Value, 3);
            // Assigning Value directly leaves an RVarFloat unchanged at 6.3.
            value.Value = 100;
            Assert.Equal(6.3f, value.Value, 3);

            // On a plain RVar<int>, setting Value takes effect at once and raises the net-change
            // flag; the next Update clears it.
            Sent plain = new Sent();
            plain.Value = 5;
            Assert.Equal(5, plain.Value);
            Assert.Contains(plain, RVarBase.AllRVars);
            Assert.True(plain.Pending);
            plain.Update();
            Assert.False(plain.Pending);
        }

        /// <summary>
        /// An RVar&lt;int&gt; subclass that exists only to expose the protected bNetChangeRequested
        /// flag.
        /// </summary>
        class Sent : RVar<int>
        {
            public Sent() : base(1) { }
            public bool Pending { get { return bNetChangeRequested; } }
        }

        /// <summary>
        /// Logs every call under its name into one shared list, so the order in which Map calls its
        /// assets can be read back.
        /// </summary>
        class Recorder : ScreenAsset
        {
            readonly string name;
            readonly List<string> log;
            public Recorder(string name, List<string> log) { this.name = name; this.log = log; }
            public override void Initialize() { log.Add(name + " initialize"); }
            public override void Update(GameTime gameTime) { log.Add(name + " update"); }
            public override void Draw(GameTime gameTime) { log.Add(name + " draw"); }
        }

        /// <summary>
        /// Adds nothing to Map; the test exercises Map's own behaviour.
        /// </summary>
        class TestMap : Map { }

        [Fact]
        public void MapRunsStaticThenDynamicAssets()
        {
            List<string> log = new List<string>();
            TestMap map = new TestMap();
            // The dynamic asset is added first, yet at every stage the log must show the static
            // one first. The order depends on the list an asset is in, not on when it was added.
            map.DynamicAssets.Add(new Recorder("dynamic", log));
            map.StaticAssets.Add(new Recorder("static", log));
            map.Initialize();
            map.Update(new GameTime());
            map.Draw(new GameTime());
            Assert.Equal(new[] { "static initialize", "dynamic initialize", "static update", "dynamic update", "static draw", "dynamic draw" }, log);
        }

        [Fact]
        public void LineMeasuresFacesAndIntersects()
        {
            // For the line from (0,0) to (4,2): the midpoint is (2,1), the extents are 0..4 and
            // 0..2, the length is sqrt(16+4), and the rotation is atan(2/4) ≈ 26.565 degrees.
            Line line = new Line(new Vector2(0, 0), new Vector2(4, 2));
            Assert.Equal(new Vector2(2, 1), line.Middlepoint);
            Assert.Equal(new[] { 0f, 4f, 0f, 2f }, new[] { line.FarLeft, line.FarRight, line.FarUp, line.FarDown });
            Assert.Equal((float)Math.Sqrt(20), line.Length(), 4);
            Assert.Equal(26.565f, line.Rotation(), 2);
            // A positive Y change counts as North and a positive X change as East; the reversed
            // line counts as South and West.
            Assert.True(line.IsDirection(Direction.North) && line.IsDirection(Direction.East));
            Assert.False(line.IsDirection(Direction.South) || line.IsDirection(Direction.West));
            Line back = new Line(new Vector2(4, 2), new Vector2(0, 0));
            Assert.True(back.IsDirection(Direction.South) && back.IsDirection(Direction.West));
            // With the third argument, this horizontal line must report North and South and
            // neither West nor East.
            Line flat = new Line(new Vector2(0, 0), new Vector2(4, 0), true);
            Assert.True(flat.IsDirection(Direction.North) && flat.IsDirection(Direction.South));
            Assert.False(flat.IsDirection(Direction.West) || flat.IsDirection(Direction.East));
            // Line.Add shifts both endpoints by the vector.
            Line moved = Line.Add(line, new Vector2(1, 1));
            Assert.Equal(new Vector2(1, 1), moved.StartPoint);
            Assert.Equal(new Vector2(5, 3), moved.EndPoint);

            Vector2 hit;
            Line across = new Line(new Vector2(0, 0), new Vector2(2, 0));
            // The segments cross at (1,0). A vertical line at x=3 lies past the end of across, and
            // the miss leaves hit as Vector2.Zero. The parallel line never hits.
            Assert.True(across.CheckCollisionLine(new Line(new Vector2(1, -1), new Vector2(1, 1)), out hit));
            Assert.Equal(new Vector2(1, 0), hit);
            Assert.False(across.CheckCollisionLine(new Line(new Vector2(3, -1), new Vector2(3, 1)), out hit));
            Assert.Equal(Vector2.Zero, hit);
            Assert.False(across.CheckCollisionLine(new Line(new Vector2(0, 1), new Vector2(2, 1)), out hit));
            // Tools.CheckCollisionLine gives the same results for another crossing and for
            // parallel lines.
            Assert.True(Tools.CheckCollisionLine(across, new Line(new Vector2(1.5f, -1), new Vector2(1.5f, 1)), out hit));
            Assert.Equal(new Vector2(1.5f, 0), hit);
            Assert.False(Tools.CheckCollisionLine(across, new Line(new Vector2(0, 1), new Vector2(2, 1)), out hit));
        }

        [Fact]
        public void SmoothingAveragesTheNeighboursThatExist()
        {
            // Each cell becomes the mean of its existing neighbours, excluding itself: the corner
            // gives 9/3 = 3, the edge 9/5 = 1.8, and the centre 0/8 = 0.
            float[,] data = { { 0, 0, 0 }, { 0, 9, 0 }, { 0, 0, 0 } };
            Tools.SmoothHeightPlane(ref data, 1);
            Assert.Equal(3, data[0, 0]);
            Assert.Equal(1.8f, data[0, 1], 4);
            Assert.Equal(0, data[1, 1]);
            // The fast variant uses only the existing side neighbours: the edge gives 9/3 = 3 and
            // the corner 0/2 = 0.
            float[,] fast = { { 0, 0, 0 }, { 0, 9, 0 }, { 0, 0, 0 } };
            Tools.SmoothHeightPlaneFast(ref fast, 1);
            Assert.Equal(0, fast[0, 0]);
            Assert.Equal(3, fast[0, 1]);
            Assert.Equal(0, fast[1, 1]);
        }

        [Fact]
        public void AnglesDirectionsAndMovement()
        {
            // TendTo moves by at most the step and stops on the target: 5 toward 6 gives 6, 5
            // toward 0 gives 3, and 1 toward 0 gives 0.
            Assert.Equal(6, Tools.TendTo(5, 6, 2));
            Assert.Equal(3, Tools.TendTo(5, 0, 2));
            Assert.Equal(0, Tools.TendTo(1, 0, 2));
            // 3π wraps to π, and -3π/2 wraps to π/2.
            Assert.Equal(MathHelper.Pi, Tools.WrapAngle(3 * MathHelper.Pi), 4);
            Assert.Equal(MathHelper.PiOver2, Tools.WrapAngle(-3 * MathHelper.PiOver2), 4);
            // The second case starts at -π+0.1 and faces about π-0.01. The short turn of 0.11
            // crosses ±π, so the result wraps to π-0.01 instead of turning the long way.
            Assert.Equal(0.1f, Tools.TurnToFace(Vector2.Zero, new Vector2(0, 1), 0, 0.1f), 4);
            Assert.Equal(MathHelper.Pi - 0.01f, Tools.TurnToFace(Vector2.Zero, new Vector2(-1, 0.01f), -MathHelper.Pi + 0.1f, 0.3f), 3);
            // Follow scales the direction to the given length: (3,4) has length 5, so a length of
            // 10 gives (6,8).
            Assert.Equal(new Vector2(6, 8), Tools.Follow(Vector2.Zero, new Vector2(3, 4), 10));
            Assert.Equal(new Vector3(0, 0, 2), Tools.Follow3D(Vector3.Zero, new Vector3(0, 0, 5), 2));
            // North is (0,-1). Diagonals use 0.5 per axis and are not normalised.
            Assert.Equal(new Vector2(0, -1), Tools.DirectionToVector(Direction.North));
            Assert.Equal(new Vector2(-0.5f, 0.5f), Tools.DirectionToVector(Direction.SouthWest));
            Assert.Equal(Vector2.Zero, Tools.DirectionToVector(Direction.None));
            // North is a 90-degree rotation about Z, and East is unrotated.
            Assert.Equal(Matrix.CreateRotationZ(MathHelper.ToRadians(90)), Tools.DirectionToRotationMatrix(Direction.North));
            Assert.Equal(Matrix.Identity, Tools.DirectionToRotationMatrix(Direction.East));
            // Results are not wrapped into one range: (-1,0,1) gives 2π+π/4 rather than π/4.
            Assert.Equal(-MathHelper.PiOver4, Tools.GetDirectionToCentre(new Vector3(1, 0, 1)), 4);
            Assert.Equal(5 * MathHelper.PiOver4, Tools.GetDirectionToCentre(new Vector3(1, 0, -1)), 4);
            Assert.Equal(MathHelper.TwoPi + MathHelper.PiOver4, Tools.GetDirectionToCentre(new Vector3(-1, 0, 1)), 4);
        }

        [Fact]
        public void ColoursClampLerpMixAndBrighten()
        {
            // All three overloads clamp each channel into 50..100: 10 becomes 50, 200 becomes 100,
            // and 100 stays.
            Assert.Equal(new Color(50, 100, 100), Tools.ClampColor(new Color(10, 200, 100), (byte)50, (byte)100));
            Assert.Equal(new Color(50, 100, 100), Tools.ClampColor(new Color(10, 200, 100), 50, 100));
            Assert.Equal(new Color(50, 100, 100), Tools.ClampColor(new Color(10, 200, 100), 50f, 100f));
            Assert.Equal(new Vector2(-1, 1), Tools.ClampV2(new Vector2(-3, 3), -Vector2.One, Vector2.One));
            Assert.Equal(new Vector3(0, 1, 2), Tools.ClampV3(new Vector3(-1, 1, 9), Vector3.Zero, new Vector3(2)));
            // ColorAlphaChange replaces only the alpha. EnlightenColor adds 155 to R, G and B and
            // keeps the alpha: 100, 50, 0 become 255, 205, 155.
            Assert.Equal(new Color(255, 0, 0, 10), Tools.ColorAlphaChange(Color.Red, 10));
            Assert.Equal(new Color(255, 205, 155, 7), Tools.EnlightenColor(new Color(100, 50, 0, 7)));
            // Halfway from black to white gives 127 per channel, not 128.
            Assert.Equal(new Color(127, 127, 127, 255), Tools.ColorLerp(Color.Black, Color.White, 0.5f));
            // By default ColorMix averages every channel, alpha included: (200+100)/2 = 150 and
            // 200/2 = 100. With 0.25 the first colour weighs 0.75: 200*0.75+100*0.25 = 175 and
            // 200*0.75 = 150.
            Assert.Equal(new Color(150, 100, 100, 100), Tools.ColorMix(new Color(200, 200, 200, 200), new Color(100, 0, 0, 0)));
            Assert.Equal(new Color(175, 150, 150, 150), Tools.ColorMix(new Color(200, 200, 200, 200), new Color(100, 0, 0, 0), 0.25f));
        }

        [Fact]
        public void TextNumbersAndConversions()
        {
            // An IP needs four dot-separated numbers, each at most 255. Null is rejected rather
            // than throwing.
            Assert.True(Tools.IfStringIsIP("192.168.0.1"));
            Assert.False(Tools.IfStringIsIP("1.2.3"));
            Assert.False(Tools.IfStringIsIP("1.2.3.256"));
            Assert.False(Tools.IfStringIsIP("a.b.c.d"));
            Assert.False(Tools.IfStringIsIP(null));
            // LastIndexOf returns the start of the last match, 4, and -1 when the needle is longer
            // than the text.
            Assert.Equal(4, Tools.LastIndexOf("abcabc", "bc"));
            Assert.Equal(-1, Tools.LastIndexOf("ab", "abc"));
            // LineClamp keeps the last N lines and returns shorter text as it is.
            Assert.Equal("b\nc", Tools.LineClamp("a\nb\nc", 2));
            Assert.Equal("a", Tools.LineClamp("a", 2));
            // 11 gives 11th, not 11st.
            Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th" }, new[] { Tools.GetPrefix(1), Tools.GetPrefix(2), Tools.GetPrefix(3), Tools.GetPrefix(4), Tools.GetPrefix(11) });
            // 1 min 5.37 s becomes 01m 05.3s, truncated to tenths. Above an hour the minutes are
            // left out, so 2 h 0 m 1 s gives 02h 01.0s.
            Assert.Equal("01m 05.3s", Tools.TimeFormat(new TimeSpan(0, 0, 1, 5, 370)));
            Assert.Equal("02h 01.0s", Tools.TimeFormat(new TimeSpan(2, 0, 1)));
            // None maps to PlayerIndex.One, and all four players survive the round trip through
            // PItoPIE.
            Assert.Equal(PlayerIndex.Three, Tools.PIEtoPI(PlayerIndexExtended.Three));
            Assert.Equal(PlayerIndex.One, Tools.PIEtoPI(PlayerIndexExtended.None));
            foreach (PlayerIndex player in new[] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four })
                Assert.Equal(player, Tools.PIEtoPI(Tools.PItoPIE(player)));
            // OffsetRectangle adds X but subtracts Y: (10,10) offset by (3,4) becomes (13,6).
            Assert.Equal(new Rectangle(13, 6, 5, 5), Tools.OffsetRectangle(new Rectangle(10, 10, 5, 5), new Vector2(3, 4)));
            // Both helpers force the sign and leave a value that already has it unchanged.
            Assert.Equal(3f, Tools.MakePositive(-3f));
            Assert.Equal(2, Tools.MakePositive(2));
            Assert.Equal(-3f, Tools.MakeNegative(3f));
            Assert.Equal(-2, Tools.MakeNegative(-2));
            // The fractions are dropped: (1.7,2.2) gives (1,2).
            Assert.Equal(new Point(1, 2), Tools.V2toPoint(new Vector2(1.7f, 2.2f)));
            Assert.Equal(new Vector2(1, -2), Tools.V2InvertY(new Vector2(1, 2)));
        }

        [Fact]
        public void CursorRayStartsAtTheCursor()
        {
            g.Run(() =>
            {
                // With an orthographic projection over 1280x720 and an identity view, the ray must
                // start under the cursor and point straight along Z.
                UI.ActiveUI.Cursor.Position = new Vector2(100, 200);
                Matrix projection = Matrix.CreateOrthographicOffCenter(0, 1280, 720, 0, 0, 10);
                Ray ray = Tools.CursorRay(Vector2.Zero, projection, Matrix.Identity);
                Assert.Equal(100, ray.Position.X, 2);
                Assert.Equal(200, ray.Position.Y, 2);
                Assert.Equal(1, Math.Abs(ray.Direction.Z), 4);
            });
        }

        [Fact]
        public void RandomValuesStayInTheirRanges()
        {
            int[] array = { 3, 5, 7 };
            List<string> list = new List<string> { "a", "b" };
            // Each helper is drawn 200 times so that a range slip is likely to show. The asserts
            // expect exclusive upper bounds for Int and a channel range of 10..19 for Color(10,
            // 20). Color(0, 10, 200) must set at least one channel to exactly 200.
            for (int i = 0; i < 200; i++)
            {
                Assert.InRange(Randomize.Int(5), 0, 4);
                Assert.InRange(Randomize.Int(2, 4), 2, 3);
                Assert.InRange(Randomize.Float(2, 5), 2, 5);
                Vector2 v = Randomize.Vector2(-1, 1);
                Assert.InRange(v.X, -1, 1);
                Assert.InRange(v.Y, -1, 1);
                Vector3 flat = Randomize.Vector3D2(0, 1);
                Assert.Equal(0, flat.Y);
                Color color = Randomize.Color(10, 20);
                Assert.InRange(color.R, 10, 19);
                Color strong = Randomize.Color(0, 10, 200);
                Assert.True(strong.R == 200 || strong.G == 200 || strong.B == 200);
                Assert.Contains(Randomize.FromArray(array), array);
                Assert.Contains(Randomize.FromList(list), list);
                // A variation of 0.1 must stay within ±10% of 100 for a float, a vector's Z and a
                // TimeSpan.
                Assert.InRange(Variate.Float(100, 0.1f), 90, 110);
                Assert.InRange(Variate.Vector3(new Vector3(100), 0.1f).Z, 90, 110);
                Assert.InRange(Variate.TimeSpan(TimeSpan.FromSeconds(100), 0.1f).TotalSeconds, 90, 110);
            }
        }

        [Fact]
        public void StopwatchRunsUntilStoppedThenHoldsItsTime()
        {
            // A new Stopwatch runs from creation, so the 30 ms sleep is already counted.
            Stopwatch watch = new Stopwatch("load");
            Thread.Sleep(30);
            Assert.True(watch.Time.TotalMilliseconds >= 30);
            // Explicit start and stop times fix the span at 5 s, which then holds while time
            // passes. Start() with no argument restarts from now.
            watch.Start(new DateTime(2000, 1, 1));
            watch.Stop(new DateTime(2000, 1, 1, 0, 0, 5));
            Thread.Sleep(20);
            Assert.Equal(TimeSpan.FromSeconds(5), watch.Time);
            watch.Start();
            Assert.True(watch.Time < TimeSpan.FromSeconds(1));
            Assert.Equal("load", watch.Name);
        }
    }
}
