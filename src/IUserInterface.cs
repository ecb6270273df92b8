/*
 * Display and feedback calls FaceSpeaker makes, plus ProgramState, which decides how each new
 * image is processed.
 */
using System.Drawing;

namespace FaceSpeaker
{
	public delegate void guiUpdater();

	public interface IUserInterface
	{
		void showCameraImage(Image image);
		void outputMessage(string message);
		/// <summary>
		/// FaceSpeaker passes the names processing, click, waiting and done.
		/// </summary>
		void playSound(string name);

		ICamera getCamera();
	}

	public enum ProgramState {Initializing, Training, Standby, Recognizing};
}
