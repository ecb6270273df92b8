/*
 * Drives a FaceSpeakerForm through ProgramWindow, one test for each job the window offers:
 * starting, running without a camera, adding and further training a person, recognising, deleting,
 * browsing, power saving, help, restarting and closing. Each test sets the frames the camera plays
 * and clicks buttons or sets controls on the window's thread. It then polls with WaitFor for
 * messages, sounds, spoken lines, program state or list contents, because these come after the
 * click returns. Persons are trained either through the window or stored into the folder
 * beforehand with ProgramWindow.Store.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FaceSpeaker.Tests
{
	/// <summary>
	/// One test a job, driving the window as the user does.
	/// </summary>
	public class JobTests
	{
		[Fact]
		public void StartSaysWhatItDoesAndShowsTheCamera()
		{
			using (var window = new ProgramWindow(null, "empty"))
			{
				window.WaitFor(() => window.Heard("done"), "the sound done");
				Assert.Equal(ProgramState.Recognizing, window.Program.programState);
				// Only the latest message waits for the window, so one may give way to the next.
				Assert.Contains("starting camera", window.Messages);
				// Whichever of the three messages were recorded must appear in this order. For
				// example, ["initializing face engine", "starting camera"] passes because the
				// filter keeps both in order.
				Assert.Equal(new[] { "loading data", "initializing face engine", "starting camera" }.Where(window.Messages.Contains), window.Messages);
				window.WaitFor(() => window.Get(() => window.Control<PictureBox>("PictureBoxCamera").Image != null), "a camera picture");
				window.WaitFor(() => double.Parse(window.Control<TextBox>("txtApproximateFramesPerSecond").Text) > 0, "frames per second");
			}
		}

		[Fact]
		public void WithoutACameraItsMessageShowsAndTheWindowStays()
		{
			// With no frames the camera folder is empty. The box shows LINQ's empty-sequence text,
			// and after OK the start still ends with "done" and the window stays visible.
			using (var window = new ProgramWindow())
			{
				Assert.Equal("Sequence contains no elements", window.AnswerMessageBox(DialogResult.OK));
				window.WaitFor(() => window.Heard("done"), "the sound done");
				Assert.True(window.Get(() => window.Form.Visible));
			}
		}

		[Fact]
		public void AddPersonTakesANewNameAndTrainsFromTheCamera()
		{
			// "both" puts two faces in view, so the training started below first reports the
			// more-than-one-face message.
			using (var window = new ProgramWindow(null, "both"))
			{
				window.WaitUntilRecognizing();
				// A message that cannot be spoken (no espeak-ng) leaves the window working.
				string path = Environment.GetEnvironmentVariable("PATH");
				// An empty PATH hides the recording espeak-ng placed first on PATH, so this
				// click's message cannot be spoken. The second click runs with PATH restored.
				Environment.SetEnvironmentVariable("PATH", "");
				window.Click("btnAddPerson");
				Environment.SetEnvironmentVariable("PATH", path);
				window.Click("btnAddPerson");
				window.WaitForMessage("No name entered");

				window.Get(() => window.Control<TextBox>("txtPersonName").Text = "Grace");
				// Enter in the name box.
				window.Get(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(window.Control<TextBox>("txtPersonName"), new object[] { new KeyEventArgs(Keys.Return) }));
				// Get waits for the key handler to finish, so the state is Training as soon as it
				// returns.
				Assert.Equal(ProgramState.Training, window.Program.programState);
				window.WaitForMessage("more than one face in front of camera or bad image quality!");
				window.Show("empty");
				// With no face in view, training prompts the user to look at the camera.
				window.WaitFor(() => window.Heard("waiting") && window.Saw("waiting, ensure the person to be added is looking at the camera"), "the waiting prompt", 15);
				window.Show("grace_1", "grace_2", "grace_3");
				window.WaitFor(() => window.Heard("done") && window.Saw("Done! Retraining face engine.")
					&& window.Program.programState == ProgramState.Recognizing, "training to end");

				Assert.True(window.Heard("click"));
				// Training keeps 20 faces although only three frames play, because the camera
				// repeats them.
				Assert.Equal(20, window.Program.trainedPersons["Grace"].faces.Count);
				window.WaitForList("Grace");
				IFace face = window.Program.faceEngine.getFacesFromImage(ProgramWindow.Frame("grace_4")).Single();
				window.Program.faceEngine.recognizeFace(face);
				Assert.Equal("Grace", face.identification.name);

				// Adding a second person with a name already in the list is refused.
				window.Get(() => window.Control<TextBox>("txtPersonName").Text = "Grace");
				window.Click("btnAddPerson");
				window.WaitForMessage("the entered name already exists");
			}
		}

		[Fact]
		public void AddTrainingDataTrainsTheSelectedPersonFurther()
		{
			string folder = ProgramWindow.NewFolder();
			ProgramWindow.Store(folder, "Grace", "grace_1", "grace_2");
			using (var window = new ProgramWindow(folder, "grace_3", "grace_4"))
			{
				window.WaitForList("Grace");
				window.Click("btnRetrain");
				window.WaitForMessage("No person selected");

				window.Get(() => window.Control<ListBox>("lstTrainedPersons").SelectedIndex = 0);
				window.Click("btnRetrain");
				window.WaitFor(() => window.Heard("done") && window.Program.programState == ProgramState.Recognizing
					&& window.Saw("Done! Retraining face engine."), "training to end");
				// 22 is the 2 stored faces plus 20 more from this round of training.
				Assert.Equal(22, window.Program.trainedPersons["Grace"].faces.Count);
			}
		}

		[Fact]
		public void RecognisingSaysWhoIsInViewOrPlaysWhatChanged()
		{
			string folder = ProgramWindow.NewFolder();
			ProgramWindow.Store(folder, "Grace", "grace_1", "grace_2", "grace_3");
			using (var window = new ProgramWindow(folder, "grace_4"))
			{
				// A known face plays facefound and speaks the person's name.
				window.WaitFor(() => window.Heard("facefound") && window.Spoken.Contains("Grace"), "Grace found and said");
				// The confirmation beep comes with standby.
				window.WaitFor(() => window.Program.programState == ProgramState.Standby, "standby");

				// A stranger plays unknownface, and an empty view then plays facelost.
				window.Show("astronaut_1", "astronaut_2");
				window.WaitFor(() => window.Heard("unknownface"), "an unknown face");
				window.Show("empty");
				window.WaitFor(() => window.Heard("facelost"), "the face lost");
			}
		}

		[Fact]
		public void DeletePersonAsksAndDeletes()
		{
			using (var window = new ProgramWindow(null, "empty"))
			{
				window.WaitUntilRecognizing();
				window.Click("btnDeletePerson");
				window.WaitForMessage("No trained persons.");
				window.Train("Grace", "grace_1", "grace_2", "grace_3");
				window.WaitForList("Grace");
				window.Click("btnDeletePerson");
				window.WaitForMessage("No person selected");

				// BeginInvoke rather than Click, because Click's Invoke would block until the
				// modal box closes, and that box is answered from this thread.
				window.Form.BeginInvoke((Action)(() => window.Control<Button>("btnDeletePerson").PerformClick()));
				Assert.Equal("Delete all training data for Grace?", window.AnswerMessageBox(DialogResult.Cancel));
				window.WaitForMessage("Cancelled");
				window.WaitForList("Grace");

				window.Form.BeginInvoke((Action)(() => window.Control<Button>("btnDeletePerson").PerformClick()));
				window.AnswerMessageBox(DialogResult.OK);
				// With no names, the wait is for an empty list.
				window.WaitForList();
				window.WaitUntilRecognizing();
				Assert.Empty(window.Program.trainedPersons);
				// A new program loading from the same DataDirectory shows that the deletion
				// reached the database.
				var reloaded = new FaceSpeaker(null);
				new DataEngine(reloaded).loadPersons();
				Assert.Empty(reloaded.trainedPersons);
			}
		}

		[Fact]
		public void BrowsingShowsDetailsAndFacesAndWrapsAround()
		{
			string folder = ProgramWindow.NewFolder();
			ProgramWindow.Store(folder, "Grace", "grace_1", "grace_2", "grace_3");
			using (var window = new ProgramWindow(folder, "empty"))
			{
				window.WaitForList("Grace");
				window.Get(() => window.Control<ListBox>("lstTrainedPersons").SelectedIndex = 0);
				// Selecting the person fills the details with the name and the 3 stored faces, and
				// shows the first face.
				Assert.Equal("name:Grace" + Environment.NewLine + "Number of trained faces: 3", window.Control<TextBox>("txtPersonDetails").Text);
				var faces = window.Program.trainedPersons["Grace"].faces;
				Func<int, bool> shows = i => samePixels(faces[i].getImage(), window.Get(() => (Bitmap)window.Control<PictureBox>("pictureBoxTrainedFace").Image));
				Assert.True(shows(0));
				// From the first of 3 faces, Previous wraps to index 2. Next then wraps back to 0
				// and steps on to 1.
				window.Click("btnPrevImage");
				Assert.True(shows(2));
				window.Click("btnNextImage");
				Assert.True(shows(0));
				window.Click("btnNextImage");
				Assert.True(shows(1));
			}
		}

		/// <summary>
		/// Compares over a's width and height only, returning false at the first pixel that
		/// differs.
		/// </summary>
		private static bool samePixels(Bitmap a, Bitmap b)
		{
			for (int y = 0; y < a.Height; y++)
				for (int x = 0; x < a.Width; x++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						return false;
			return true;
		}

		[Fact]
		public void PowerSaverStandsByWithoutAFaceUnlessUnchecked()
		{
			using (var window = new ProgramWindow(null, "empty"))
			{
				// With no face in view the power saver enters Standby within 15 s, and the frame
				// rate falls below 5.
				window.WaitFor(() => window.Program.programState == ProgramState.Standby, "standby", 15);
				window.WaitFor(() => double.Parse(window.Control<TextBox>("txtApproximateFramesPerSecond").Text) < 5, "4 frames per second");

				// Unchecking the power saver returns to Recognizing at once, and the state still
				// holds 6 s later.
				window.Get(() => window.Control<CheckBox>("chkPowerSaver").Checked = false);
				Assert.Equal(ProgramState.Recognizing, window.Program.programState);
				Thread.Sleep(6000);
				Assert.Equal(ProgramState.Recognizing, window.Program.programState);
			}
		}

		[Fact]
		public void HelpOpensTheDocumentation()
		{
			using (var window = new ProgramWindow(null, "empty"))
			{
				window.WaitUntilRecognizing();
				// Mono's shell-execute of an address reports failure even where it opens (README).
				Exception thrown = Record.Exception(() => window.Click("btnHelp"));
				if (thrown == null)
					window.WaitForMessage("Opening FaceSpeaker documentation in web browser");
				else
					Assert.IsType<Win32Exception>(thrown);
			}
		}

		[Fact]
		public void TrainedPersonsAreThereAfterARestart()
		{
			string folder;
			using (var window = new ProgramWindow(null, "empty"))
			{
				window.Train("Grace", "grace_1", "grace_2", "grace_3");
				// The folder is kept so the second window reopens the same database.
				folder = window.Folder;
			}
			using (var window = new ProgramWindow(folder, "grace_4"))
			{
				window.WaitForList("Grace");
				Assert.Equal(20, window.Program.trainedPersons["Grace"].faces.Count);
				window.WaitFor(() => window.Spoken.Contains("Grace"), "Grace recognised");
			}
		}

		[Fact]
		public void ClosingTheWindowStopsTheProgram()
		{
			var window = new ProgramWindow(null, "empty");
			window.WaitUntilRecognizing();
			window.Dispose();
			// Once the window is disposed, Frame.largestID does not change for 500 ms, so no new
			// frames are made.
			int frames = Frame.largestID;
			Thread.Sleep(500);
			Assert.Equal(frames, Frame.largestID);
		}
	}
}
