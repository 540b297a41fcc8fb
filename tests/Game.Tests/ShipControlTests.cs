/*
 * Tests that check that the player's controls move the ship. They measure the player's transform
 * before and after a run of input commands, or read the near-enemy lines of the "show" dump. Ship
 * is read again on every use, so each measure uses the ship of the race that is currently running.
 * Turn and Way take a snapshot, run the commands, then compare the new pose with the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player's controls move the ship in a race (issue 12): the keys, the phone schemes
    /// (touch buttons and joysticks) on the Android platform, the pause, and the near-enemy info.</summary>
    public class ShipControlTests
    {
        private static Transform Ship { get { return GameManager.Instance.CurrentModel.RaceRules.Player.transform; } }

        /// <summary>The turn of the heading while the commands run: negative to the left.</summary>
        private static float Turn(params string[] commands)
        {
            var before = Ship.forward;
            TestGame.Run(commands);
            // For unit vectors the y of the cross product is the sine of the turn angle; for
            // example, turning from (0,0,1) to (1,0,0) gives 1, a right turn. A threshold of 0.05
            // is therefore about 3 degrees.
            return Vector3.Cross(before, Ship.forward).y;
        }

        /// <summary>The way made along the heading while the commands run.</summary>
        private static float Way(params string[] commands)
        {
            Vector3 from = Ship.position, heading = Ship.forward;
            TestGame.Run(commands);
            // The displacement is projected on the heading the ship had at the start, so moving
            // backwards counts as negative.
            return Vector3.Dot(Ship.position - from, heading);
        }

        private static string[] Distances()
        {
            return TestGame.Run("show").Split('\n').Where(l => l.Contains("DistanceLabel")).ToArray();
        }

        [Fact]
        public void HeldKeysDriveAndTurnTheShipTheNitroKeySpeedsItUpAndThePauseHoldsIt()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu();
            TestGame.Run("trigger Player Checkpoint0");
            var distances = Distances();
            Assert.NotEmpty(distances);
            // Once the line is crossed, every enemy distance is shown and none of them reads 0.
            Assert.DoesNotContain(distances, d => d.EndsWith("\"0\""));

            Assert.True(Turn("hold LeftArrow", "wait 0.5", "release LeftArrow") < -0.05f);
            Assert.True(Turn("hold RightArrow", "wait 1", "release RightArrow") > 0.05f);
            Assert.NotEqual(distances, Distances());

            TestGame.Run("trigger Player Checkpoint1");
            float braking = Way("hold DownArrow", "wait 3", "release DownArrow");
            float driving = Way("hold UpArrow", "wait 3", "release UpArrow");
            // Over 3 s, holding forward must cover more than 50 units beyond what holding brake
            // covers; the message shows both values if the check fails.
            Assert.True(driving > braking + 50f, driving + " / " + braking);

            var body = GameManager.Instance.CurrentModel.RaceRules.Player.rigidbody;
            float speed = body.velocity.magnitude;
            TestGame.Run("trigger Player NitroBonus", "key N", "wait 1");
            Assert.Contains("NitrosLabel: \"0\"", TestGame.Run("show"));
            // The nitro pickup is used at once with N: the label drops to 0 and the speed rises by
            // more than 10.
            Assert.True(body.velocity.magnitude > speed + 10f);

            TestGame.Run("click HUD/PauseButton");
            // With the time scale at 0, holding forward moves the ship not at all.
            Assert.Equal(0f, Way("hold UpArrow", "wait 1", "release UpArrow"));
            TestGame.Run("click HUD/PauseButton");
            // After resuming, the ship keeps its speed with no key held.
            Assert.True(Way("wait 0.5") > 10f);
        }

        [Fact]
        public void OnAPhoneTheSettingsOfferTheTouchSchemesAndAFloatingJoystickSteers()
        {
            // The game reads the platform from this variable; the finally block clears it so later
            // tests run as the default platform, and the assembly runs its tests one at a time.
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            try
            {
                RaceTests.ToHub();
                TestGame.Run("click SettingsBtn", "wait 0.2");
                Func<string> scheme = () => GameStart.Lookup("ControllLabel").GetComponent<UILabel>().text;
                var schemes = new List<string> { scheme() };
                // The first label plus six clicks gives seven names, so the cycle is seen wrapping
                // back to the first scheme.
                while (schemes.Count < 7) { TestGame.Run("click ControllBtn"); schemes.Add(scheme()); }
                // The pad's scheme is passed over: no pad is connected.
                Assert.Equal(new[] { "Accelerometer", "Buttons", "Buttons left", "Buttons right", "Joystick left", "Joystick right", "Accelerometer" }, schemes);
                // Four clicks from Accelerometer reach "Joystick left", the fifth entry; going
                // back then saves that scheme.
                TestGame.Run(Enumerable.Repeat("click ControllBtn", 4).Concat(new[] { "click SettingsBackBtn", "wait 1" }).ToArray());
                Assert.Equal("joyLeft", GameManager.Instance.settings.CurrentControlScheme.Name);

                RaceTests.StartFromSingleRaceMenu();
                TestGame.Run("trigger Player Checkpoint0", "trigger Player NitroBonus");
                // Dragging the left joystick 100 to the left turns the ship left.
                Assert.True(Turn("drag HUD/LeftJoystick -100 0", "wait 0.5", "release HUD/LeftJoystick") < -0.05f);
                TestGame.Run("hold HUD/NitroButton", "release HUD/NitroButton");
                Assert.Contains("NitrosLabel: \"0\"", TestGame.Run("show"));
            }
            finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
        }
    }
}
