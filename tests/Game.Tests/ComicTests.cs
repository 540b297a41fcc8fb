/*
 * Builds comic and cutscene objects in code and steps game time with TestGame.Run, checking what
 * is played at each point. Every frame of a comic carries only sounds. Played lists the
 * AudioSource clips on the comic object, in order, and that list is taken as the record of which
 * frames have shown. A ComicSurvival made next to the comic holds the end callback, and the tests
 * count its calls. The CutsceneSequence and CameraAnimation tests give each camera a clip whose
 * length sets how long it plays, and count the end events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 9's rules: a comic shows its frames in order and then calls back once, a skip
    /// cuts the sounds meant to stop on it, a cutscene sequence ends with its event.</summary>
    public class ComicTests
    {
        /// <summary>The start, past the splash (whose scene change would take the test's objects along).</summary>
        private static void Boot()
        {
            TestGame.Boot();
            TestGame.Run("click PreSplashScreen/CloseButton");
        }

        private static ComicSound Sound(string clip, bool loop = false, bool stopOnSkip = false)
        {
            // The clip carries only a name, which is all Played and the skip checks read.
            return new ComicSound { Clip = new AudioClip { name = clip }, Loop = loop, StopOnSkip = stopOnSkip };
        }

        private static Frame NewFrame(float time, ComicSound[] onShow, ComicSound[] onStay = null)
        {
            // Every frame can be skipped and moves on by itself after the given time. The
            // animation arrays are empty, so only the sounds mark progress.
            return new Frame
            {
                Skipable = true, Autochange = true, TimeOfAutoChange = time,
                OnShowAnimations = new ComicAnimationPair[0], OnStayAnimations = new ComicAnimationPair[0], OnHideAnimations = new ComicAnimationPair[0],
                OnShowSounds = onShow, OnStaySounds = onStay ?? new ComicSound[0], OnHideSounds = new ComicSound[0]
            };
        }

        /// <summary>A comic object as the comic scene holds one, with a survival carrying the callback.</summary>
        private static Comic NewComic(System.Action callback, params Frame[] frames)
        {
            // The survival is created before the comic and holds the callback. The first test
            // expects it to be gone once the callback has run.
            new GameObject("_ComicSurvival").AddComponent<ComicSurvival>().Callback = callback;
            var comic = new GameObject("Comic").AddComponent<Comic>();
            comic.Frames = frames;
            return comic;
        }

        private static string[] Played(Comic comic)
        {
            // The order of the returned components is compared as is, so the frames' sounds must
            // be added in the order they play.
            return comic.GetComponents<AudioSource>().Select(s => s.clip.name).ToArray();
        }

        [Fact]
        public void FramesShowInOrderThenTheCallbackRunsOnce()
        {
            Boot();
            int calls = 0;
            var comic = NewComic(() => calls++,
                NewFrame(1f, new[] { Sound("first") }), NewFrame(1f, new[] { Sound("second") }), NewFrame(1f, new[] { Sound("third") }));

            // With one-second frames, the sounds start at 0, 1 and 2 s: at 0.5 s only the first
            // has played, at 1.5 s the second and at 2.5 s the third.
            TestGame.Run("wait 0.5");
            Assert.Equal(new[] { "first" }, Played(comic));
            TestGame.Run("wait 1");
            Assert.Equal(new[] { "first", "second" }, Played(comic));
            Assert.Equal(0, calls);
            TestGame.Run("wait 1");
            Assert.Equal(new[] { "first", "second", "third" }, Played(comic));
            Assert.Equal(0, calls);
            // At 4.5 s, after the last frame's time, the callback has run once and the survival is
            // gone. Two more seconds add no second call.
            TestGame.Run("wait 2");
            Assert.Equal(1, calls);
            Assert.Null(Object.FindObjectOfType<ComicSurvival>());
            TestGame.Run("wait 2");
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ASkipCutsTheFramesStopOnSkipSoundsOnlyAndMovesOn()
        {
            Boot();
            int calls = 0;
            var comic = NewComic(() => calls++,
                NewFrame(10f, new ComicSound[0], new[] { Sound("music", loop: true, stopOnSkip: true), Sound("voice") }),
                NewFrame(10f, new[] { Sound("next") }));

            TestGame.Run("wait 0.5");
            var stay = comic.GetComponents<AudioSource>();
            Assert.All(stay, s => Assert.True(s.isPlaying));

            // The skip stops only the marked sound, lets the voice keep playing and brings in the
            // next frame's sound.
            TestGame.Run("key Space", "wait 0.3");
            Assert.False(stay.Single(s => s.clip.name == "music").isPlaying);
            Assert.True(stay.Single(s => s.clip.name == "voice").isPlaying);
            Assert.Equal(new[] { "music", "voice", "next" }, Played(comic));

            // Skipping the last frame ends the comic at once, well before its ten seconds are up.
            TestGame.Run("key Space", "wait 0.3");
            Assert.Equal(1, calls);
        }

        [Fact]
        public void AFrameThatIsNotSkipableIgnoresTheSkip()
        {
            Boot();
            int calls = 0;
            var frame = NewFrame(1f, new[] { Sound("only") });
            frame.Skipable = false;
            NewComic(() => calls++, frame);

            // A skip at 0.3 s leaves the frame in place. The callback waits for the frame's own
            // one-second time.
            TestGame.Run("wait 0.3", "key Space", "wait 0.3");
            Assert.Equal(0, calls);
            TestGame.Run("wait 1");
            Assert.Equal(1, calls);
        }

        private static CameraAnimation NewCameraAnimation(string name, float length)
        {
            var go = new GameObject(name, typeof(Camera), typeof(Animation));
            // The clip's length sets how long the camera plays in the sequence tests.
            go.GetComponent<Animation>().clip = new AnimationClip { name = name, length = length };
            return go.AddComponent<CameraAnimation>();
        }

        [Fact]
        public void ASequencePlaysItsAnimationsInTurnAndEndsWithItsEventOnce()
        {
            Boot();
            var first = NewCameraAnimation("first", 1f);
            var second = NewCameraAnimation("second", 1f);
            var sequence = new GameObject("sequence").AddComponent<CutsceneSequence>();
            sequence.animations = new[] { first, second };
            int ends = 0;
            sequence.OnEndPlaySequenceEvent += () => ends++;
            // The sequence is registered before playSequence is called.
            sequence.register();

            sequence.playSequence();
            // With one-second clips, the first plays at 0.5 s, the second at 1.5 s and the end
            // event comes at 2.5 s. At 3.5 s it has still come only once.
            TestGame.Run("wait 0.5");
            Assert.True(first.GetComponent<Animation>().isPlaying);
            Assert.False(second.GetComponent<Animation>().isPlaying);
            TestGame.Run("wait 1");
            Assert.True(second.GetComponent<Animation>().isPlaying);
            Assert.Equal(0, ends);
            TestGame.Run("wait 1");
            Assert.Equal(1, ends);
            TestGame.Run("wait 1");
            Assert.Equal(1, ends);
        }

        [Fact]
        public void AKeyBreaksTheSequenceWhichSkipsTheRestAndStillEndsOnce()
        {
            Boot();
            var first = NewCameraAnimation("first", 2f);
            var second = NewCameraAnimation("second", 2f);
            var sequence = new GameObject("sequence").AddComponent<CutsceneSequence>();
            sequence.animations = new[] { first, second };
            var ends = new List<bool>();
            sequence.OnEndPlaySequenceEvent += () => ends.Add(second.GetComponent<Animation>().isPlaying);
            sequence.register();

            sequence.playSequence();
            // Space at 0.5 s breaks the first clip. After 3.5 s there has been one end event and
            // neither camera is playing.
            TestGame.Run("wait 0.5", "key Space", "wait 3");
            Assert.Single(ends);
            Assert.False(second.GetComponent<Animation>().isPlaying);
            Assert.False(first.GetComponent<Animation>().isPlaying);
        }

        [Fact]
        public void AnAnimationStoppedByItsBreakHandlerEndsOnce()
        {
            Boot();
            var only = NewCameraAnimation("only", 2f);
            int ends = 0;
            only.OnEndPlayAnimationEvent += ca => ends++;
            // The break handler stops the animation itself, and the stop and the natural end must
            // not report the end twice.
            only.OnBreakAnimationEvent += ca => ca.stop();

            only.play();
            TestGame.Run("wait 0.5", "key Space", "wait 1");
            Assert.Equal(1, ends);
        }
    }
}
