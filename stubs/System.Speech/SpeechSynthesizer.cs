// Speech stand-in for System.Speech, which Mono lacks: only the synthesis calls FaceSpeaker makes.
// Each message is handed to Debian's espeak-ng, started with the text as its argument (no shell).
using System.Diagnostics;

namespace System.Speech.Synthesis
{
	public class SpeechSynthesizer
	{
		/// <summary>
		/// The espeak-ng process of the latest message.
		/// </summary>
		private Process speaking;

		public void SpeakAsync(string textToSpeak)
		{
			var startInfo = new ProcessStartInfo("espeak-ng",
				"\"" + textToSpeak.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
			startInfo.UseShellExecute = false;
			lock (this)
				this.speaking = Process.Start(startInfo);
		}

		/// <summary>
		/// Ends the message still being spoken.
		/// </summary>
		public void SpeakAsyncCancelAll()
		{
			lock (this)
			{
				if (this.speaking == null)
					return;
				try
				{
					if (!this.speaking.HasExited)
						this.speaking.Kill();
				}
				catch (Exception e) when (e is InvalidOperationException || e is ComponentModel.Win32Exception)
				{
					// It ended on its own meanwhile.
				}
				this.speaking.Dispose();
				this.speaking = null;
			}
		}
	}
}
