/*
 * Tests the program's rules directly on FaceSpeaker objects, with no window. Each test builds its
 * own FaceSpeaker and, usually, puts it in Recognizing by hand. The tests then call its standby,
 * frame and voting methods and check programState, the camera's targetFPS or the chosen person.
 * Private fields are read by reflection, and Thread.Sleep sets frame timing, because frames are
 * weighed and judged by their age. One test runs the program on a ProgramWindow folder, and that
 * test must stop the camera at the end.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace FaceSpeaker.Tests
{
	/// <summary>
	/// The rules that the jobs rest on, through the program's own classes without a window.
	/// </summary>
	public class RuleTests
	{
		/// <summary>A user interface that shows nothing.</summary>
		private class NoWindow : IUserInterface
		{
			/// <summary>
			/// Every member does nothing. getCamera gives null, so the tests reach the camera the
			/// program holds through its private field instead.
			/// </summary>
			public void showCameraImage(Image image) { }
			public void outputMessage(string message) { }
			public void playSound(string name) { }
			public ICamera getCamera() { return null; }
		}

		private static FaceSpeaker recognizing()
		{
			// The state is set directly rather than through run, so the program is recognising
			// without run ever being called.
			return new FaceSpeaker(new NoWindow()) { programState = ProgramState.Recognizing };
		}

		private static ICamera camera(FaceSpeaker program)
		{
			// Reads the private field named camera, so renaming it breaks every test that uses
			// this helper.
			return (ICamera)typeof(FaceSpeaker).GetField("camera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program);
		}

		[Fact]
		public void StandbyLowersTheRateUntilAFaceOrTheUserEndsIt()
		{
			FaceSpeaker program = recognizing();
			program.enterStandby();
			Assert.Equal(ProgramState.Standby, program.programState);
			Assert.Equal(4, camera(program).targetFPS);
			program.leaveStandby();
			Assert.Equal(ProgramState.Recognizing, program.programState);
			Assert.Equal(25, camera(program).targetFPS);

			// Standby after a confirmed name is left by the user or a lost face, not by a face.
			program.enterStandby(true);
			// After enterStandby(true), a plain leaveStandby() keeps Standby; only
			// leaveStandby(true) ends it.
			program.leaveStandby();
			Assert.Equal(ProgramState.Standby, program.programState);
			program.leaveStandby(true);
			Assert.Equal(ProgramState.Recognizing, program.programState);

			// When useStandby is off, enterStandby leaves the state at Recognizing.
			program.useStandby = false;
			program.enterStandby();
			Assert.Equal(ProgramState.Recognizing, program.programState);
		}

		[Fact]
		public void TheFrameRateDropsForLateFramesAtMostOnceASecondAndClimbsBack()
		{
			FaceSpeaker program = recognizing();
			Image empty = ProgramWindow.Frame("empty");
			// Queued while initialising, analysed when the test says, after waitMilliseconds.
			System.Action<int> analyse = waitMilliseconds =>
			{
				program.programState = ProgramState.Initializing;
				program.onNewImage(empty);
				program.programState = ProgramState.Recognizing;
				// The sleep is the frame's age when processFrame takes it. The test expects 600 ms
				// to count as late and 0 ms as on time.
				Thread.Sleep(waitMilliseconds);
				program.processFrame();
			};
			// After more than a second, the first late frame drops 25 to 24. A second late frame
			// within that second keeps 24, and an on-time frame climbs back to 25.
			Thread.Sleep(1100);
			analyse(600);
			Assert.Equal(24, camera(program).targetFPS);
			analyse(600);
			Assert.Equal(24, camera(program).targetFPS);
			analyse(0);
			Assert.Equal(25, camera(program).targetFPS);

			// At the standby rate of 4, the test expects a late frame to leave the rate alone.
			camera(program).targetFPS = 4;
			Thread.Sleep(1100);
			analyse(600);
			Assert.Equal(4, camera(program).targetFPS);
		}

		[Fact]
		public void TheNameIsVotedOverTheLastSecondsFrames()
		{
			FaceSpeaker program = recognizing();
			var recentFrames = (SortedDictionary<int, Frame>)typeof(FaceSpeaker).GetField("recentFrames", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program);
			System.Action<Person, double> seen = (person, confidence) =>
			{
				// The 100 ms sleep is the weight each frame gets. Frames go straight into
				// recentFrames, keyed by id, without any analysis.
				Thread.Sleep(100);
				var frame = new Frame(program, null);
				frame.faces = person == null ? new IFace[0] : new IFace[] { new OcvFace { identification = person, identificationConfidence = confidence } };
				recentFrames.Add(frame.id, frame);
			};
			Assert.Same(Person.Nobody, program.getIdentifiedPersons());

			var grace = new Person("Grace");
			seen(grace, 2);
			seen(Person.unknown, 1);
			seen(grace, 1.5);
			// Grace holds about 200 ms, from her two frames, against 100 ms for unknown, so Grace
			// wins.
			Assert.Same(grace, program.getIdentifiedPersons());

			// A frame that came too late to be analysed counts as one without a face.
			var late = new Frame(program, null);
			recentFrames.Add(late.id, late);
			Assert.Same(grace, program.getIdentifiedPersons());

			// After 1.6 s the earlier frames count no longer, so one frame without a face gives
			// Nobody.
			Thread.Sleep(1600);
			seen(null, 0);
			Assert.Same(Person.Nobody, program.getIdentifiedPersons());

			// Each frame weighs the time since the one before it, the first since the range began.
			Thread.Sleep(1600);
			seen(grace, 1);
			Thread.Sleep(900);
			// This frame weighs the 900 ms since Grace's frame, more than hers, so unknown wins.
			seen(Person.unknown, 1);
			Assert.Same(Person.unknown, program.getIdentifiedPersons());
		}

		[Fact]
		public void FramesQueuedWhileInitializingDoNotHoldUpTheCamerasFrames()
		{
			// As on the restart after a delete, frames come while the program initializes.
			var program = new FaceSpeaker(new NoWindow());
			// Thirty frames are queued before run. The camera's own frame must still be analysed
			// within 10 s, giving unknown because no person is stored in the new folder.
			for (int i = 0; i < 30; i++)
				program.onNewImage(ProgramWindow.Frame("empty"));
			ProgramWindow.UseFolder(ProgramWindow.NewFolder(), "astronaut_1");
			program.run();
			try
			{
				var clock = System.Diagnostics.Stopwatch.StartNew();
				while (program.getIdentifiedPersons() != Person.unknown)
				{
					Assert.True(clock.ElapsedMilliseconds < 10000, "the camera's face analysed");
					Thread.Sleep(100);
				}
			}
			finally
			{
				// Stopping the camera in finally ends its frames even when the wait fails.
				camera(program).stop();
			}
		}

		[Fact]
		public void APersonAppearsContinuouslyOnlyInEveryFrameOfTheRange()
		{
			var program = new FaceSpeaker(null);
			Frame[] frames = Enumerable.Range(0, 4).Select(i => new Frame(program, null)).ToArray();
			var grace = new Person("Grace");
			// Grace is missing from frame 2, so a range that reaches frame 2 is not continuous,
			// even one that starts on a frame she is in.
			grace.identifiedOnFrames.AddRange(new[] { frames[0], frames[1], frames[3] });
			Assert.True(grace.appearsContinuously(frames[0].id, frames[1].id));
			Assert.False(grace.appearsContinuously(frames[0].id, frames[3].id));
			Assert.False(grace.appearsContinuously(frames[1].id, frames[2].id));
		}
	}
}
