using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FaceSpeaker.Tests
{
	/// <summary>
	/// FaceSpeaker as Main starts it, a FaceSpeakerForm run on a thread of its own, with the camera
	/// playing the frames put into the test's own folder and the database kept there; it records
	/// the messages shown, the sounds played and (through a recording espeak-ng) what is spoken.
	/// </summary>
	sealed class ProgramWindow : IDisposable
	{
		public static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

		[DllImport("__Internal")]
		private static extern int mono_runtime_set_main_args(int argc, string[] argv);

		static ProgramWindow()
		{
			// Under dotnet test the process is Mono running the test host, so Application.StartupPath
			// would be the host's folder: the command line is made that of FaceSpeaker.exe started
			// from the test output, where the build put sound/ and Cascades/.
			mono_runtime_set_main_args(1, new[] { Path.Combine(Output, "FaceSpeaker.exe") });
			Environment.SetEnvironmentVariable("PATH", Path.Combine(Output, "speech") + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public readonly string Folder;
		public readonly FaceSpeakerForm Form;
		public readonly FaceSpeaker Program;
		public readonly List<string> Messages = new List<string>();
		public readonly List<string> Sounds = new List<string>();
		private readonly Thread thread;

		/// <summary>
		/// Starts the program on the test's folder (a new one when none is given) with the given
		/// frames from frames/ in the camera.
		/// </summary>
		public ProgramWindow(string folder = null, params string[] frames)
		{
			this.Folder = folder ?? NewFolder();
			UseFolder(this.Folder, frames);
			Environment.SetEnvironmentVariable("SPOKEN_LOG", Path.Combine(this.Folder, "spoken.log"));

			FaceSpeakerForm form = null;
			var created = new ManualResetEvent(false);
			this.thread = new Thread(() =>
			{
				form = new FaceSpeakerForm();
				form.Controls.Find("txtMessage", true)[0].TextChanged += (s, e) => this.record(this.Messages, ((Control)s).Text);
				var player = (SoundPlayer)typeof(FaceSpeakerForm).GetField("soundPlayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				player.SoundLocationChanged += (s, e) => this.record(this.Sounds, Path.GetFileNameWithoutExtension(player.SoundLocation.Replace('\\', '/')));
				form.Shown += (s, e) => created.Set();
				Application.Run(form);
			});
			this.thread.SetApartmentState(ApartmentState.STA);
			this.thread.Start();
			created.WaitOne();
			this.Form = form;
			this.Program = (FaceSpeaker)typeof(FaceSpeakerForm).GetField("program", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		private void record(List<string> list, string item)
		{
			lock (list)
				list.Add(item);
		}

		/// <summary>
		/// Keeps the database of a program started from now on in the folder, and has its camera
		/// play the named frames from the folder's camera/.
		/// </summary>
		public static void UseFolder(string folder, params string[] frames)
		{
			Directory.CreateDirectory(Path.Combine(folder, "camera"));
			ShowIn(folder, frames);
			AppDomain.CurrentDomain.SetData("DataDirectory", folder);
			Environment.SetEnvironmentVariable("TOUCHLESS_CAMERA_FOLDER", Path.Combine(folder, "camera"));
		}

		/// <summary>
		/// What the camera sees from now on: the named frames of frames/.
		/// </summary>
		public void Show(params string[] frames)
		{
			ShowIn(this.Folder, frames);
		}

		private static void ShowIn(string folder, string[] frames)
		{
			string camera = Path.Combine(folder, "camera");
			foreach (string old in Directory.GetFiles(camera))
				File.Delete(old);
			foreach (string frame in frames)
				File.Copy(Path.Combine(Output, "frames", frame + ".jpg"), Path.Combine(camera, frame + ".jpg"));
		}

		public T Get<T>(Func<T> read)
		{
			try
			{
				return (T)this.Form.Invoke(read);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		public T Control<T>(string name) where T : Control
		{
			return this.Get(() => (T)this.Form.Controls.Find(name, true)[0]);
		}

		/// <summary>
		/// Clicks the button on the window's thread and waits until its handler is done.
		/// </summary>
		public void Click(string button)
		{
			this.Get(() => { this.Control<Button>(button).PerformClick(); return 0; });
		}

		public string[] Spoken
		{
			get { return File.Exists(Path.Combine(this.Folder, "spoken.log")) ? File.ReadAllLines(Path.Combine(this.Folder, "spoken.log")) : new string[0]; }
		}

		public bool Heard(string sound)
		{
			lock (this.Sounds)
				return this.Sounds.Contains(sound);
		}

		public bool Saw(string message)
		{
			lock (this.Messages)
				return this.Messages.Contains(message);
		}

		public void WaitFor(Func<bool> condition, string what, int seconds = 30)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(clock.Elapsed.TotalSeconds < seconds, "waited " + seconds + " s for " + what + " in " + this.Program.programState
					+ "; messages: " + string.Join(" | ", this.Messages) + "; sounds: " + string.Join(" ", this.Sounds.Distinct()));
				Thread.Sleep(50);
			}
		}

		public void WaitForMessage(string message)
		{
			this.WaitFor(() => this.Saw(message), "the message " + message);
		}

		/// <summary>
		/// Waits for a message box besides the window, answers it and gives its text.
		/// </summary>
		public string AnswerMessageBox(DialogResult answer)
		{
			Form box = null;
			this.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != this.Form && f.Visible)) != null, "a message box");
			var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
			box.Invoke((Action)(() => box.DialogResult = answer));
			return text;
		}

		public void WaitUntilRecognizing()
		{
			this.WaitFor(() => this.Program.programState == ProgramState.Recognizing, "recognising");
		}

		/// <summary>
		/// Adds a person in the window, trained from the named frames.
		/// </summary>
		public void Train(string name, params string[] frames)
		{
			this.WaitUntilRecognizing();
			this.Show(frames);
			this.Get(() => this.Control<TextBox>("txtPersonName").Text = name);
			this.Click("btnAddPerson");
			this.WaitFor(() => this.Program.trainedPersons.ContainsKey(name) && this.Program.programState != ProgramState.Initializing, "training " + name);
		}

		public void WaitForList(params string[] names)
		{
			this.WaitFor(() => this.Get(() => this.Control<ListBox>("lstTrainedPersons").Items.Cast<string>().SequenceEqual(names)),
				"the list " + string.Join(", ", names));
		}

		/// <summary>
		/// Stores a person in the database of the folder with one face from each named frame, as
		/// the program does after training.
		/// </summary>
		public static void Store(string folder, string name, params string[] frames)
		{
			AppDomain.CurrentDomain.SetData("DataDirectory", folder);
			var program = new FaceSpeaker(null);
			var person = new Person(name);
			foreach (string frame in frames)
				person.faces.Add(program.faceEngine.getFacesFromImage(Frame(frame)).Single());
			new DataEngine(program).savePerson(person);
		}

		public static string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "FaceSpeaker.Tests", Guid.NewGuid().ToString())).FullName;
		}

		public static System.Drawing.Image Frame(string name)
		{
			return System.Drawing.Image.FromFile(Path.Combine(Output, "frames", name + ".jpg"));
		}

		/// <summary>
		/// Closes the window as the user does; the program stops.
		/// </summary>
		public void Dispose()
		{
			if (this.thread.IsAlive)
				this.Form.BeginInvoke((Action)this.Form.Close);
			Assert.True(this.thread.Join(10000), "the window's thread ends");
		}
	}
}
