using System;
using System.Linq;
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
				Assert.Equal(new[] { "loading data", "initializing face engine", "starting camera" }, window.Messages);
				window.WaitFor(() => window.Get(() => window.Control<PictureBox>("PictureBoxCamera").Image != null), "a camera picture");
				window.WaitFor(() => double.Parse(window.Control<TextBox>("txtApproximateFramesPerSecond").Text) > 0, "frames per second");
			}
		}
	}
}
