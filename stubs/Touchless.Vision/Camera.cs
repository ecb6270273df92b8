// Camera stand-in for the Touchless library (a device): the one camera plays back the image files
// (jpg, png, bmp) of the folder named by the environment variable TOUCHLESS_CAMERA_FOLDER, in name
// order and looping. Only the members that FaceSpeaker's DefaultCamera calls are here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Touchless.Vision.Contracts;

namespace Touchless.Vision.Contracts
{
	/// <summary>
	/// Something that hands on frames.
	/// </summary>
	public interface IFrameSource
	{
	}

	/// <summary>
	/// One captured picture.
	/// </summary>
	public class Frame
	{
		public Frame(Bitmap image)
		{
			this.Image = image;
		}

		public Bitmap Image { get; private set; }
	}
}

namespace Touchless.Vision.Camera
{
	public static class CameraService
	{
		private static Camera camera;

		/// <summary>
		/// The folder's camera, or none when the folder is not named, missing or holds no image.
		/// </summary>
		public static IList<Camera> AvailableCameras
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("TOUCHLESS_CAMERA_FOLDER");
				if (string.IsNullOrEmpty(folder) || Camera.imageFiles(folder).Length == 0)
					return new Camera[0];
				if (camera == null || camera.disposed || camera.folder != folder)
					camera = new Camera(folder);
				return new[] { camera };
			}
		}
	}

	public class Camera : IDisposable
	{
		internal readonly string folder;
		internal bool disposed;
		/// <summary>
		/// The frame source that gets this camera's pictures: the device has one stream, so the
		/// newest frame source to start capturing takes it over.
		/// </summary>
		internal CameraFrameSource capturingSource;

		internal Camera(string folder)
		{
			this.folder = folder;
			this.Fps = 30;
			this.CaptureWidth = 640;
			this.CaptureHeight = 480;
		}

		public int Fps { get; set; }
		public int CaptureWidth { get; set; }
		public int CaptureHeight { get; set; }

		internal static string[] imageFiles(string folder)
		{
			if (!Directory.Exists(folder))
				return new string[0];
			string[] extensions = { ".jpg", ".jpeg", ".png", ".bmp" };
			return Directory.GetFiles(folder)
				.Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
				.OrderBy(f => f, StringComparer.Ordinal)
				.ToArray();
		}

		/// <summary>
		/// Ends the capture.
		/// </summary>
		public void Dispose()
		{
			this.disposed = true;
			this.capturingSource = null;
		}
	}

	public class CameraFrameSource : IFrameSource
	{
		public CameraFrameSource(Camera camera)
		{
			this.Camera = camera;
		}

		public Camera Camera { get; private set; }

		/// <summary>
		/// Raised on the capture thread with each picture and the measured frames per second.
		/// </summary>
		public event Action<IFrameSource, Frame, double> NewFrame;

		public void StartFrameCapture()
		{
			this.Camera.capturingSource = this;
			new Thread(this.capture) { IsBackground = true }.Start();
		}

		private void capture()
		{
			Stopwatch clock = Stopwatch.StartNew();
			long lastFrameTime = 0;
			int next = 0;
			while (this.Camera.capturingSource == this)
			{
				// Listed afresh for each frame, so files put in or taken out change what it sees.
				string[] files = Camera.imageFiles(this.Camera.folder);
				Bitmap image = null;
				if (files.Length > 0)
				{
					try
					{
						using (var stream = new MemoryStream(File.ReadAllBytes(files[next++ % files.Length])))
						using (var picture = Image.FromStream(stream))
							image = new Bitmap(picture, this.Camera.CaptureWidth, this.Camera.CaptureHeight);
					}
					catch (Exception e) when (e is IOException || e is ArgumentException)
					{
						// A file still being written or taken away: this frame is dropped.
					}
				}
				if (image != null)
				{
					long now = clock.ElapsedMilliseconds;
					double fps = now > lastFrameTime ? 1000.0 / (now - lastFrameTime) : 0;
					lastFrameTime = now;
					var handlers = this.NewFrame;
					if (handlers != null)
						handlers(this, new Frame(image), fps);
				}
				int wait = (int)(1000 / Math.Max(1, this.Camera.Fps) - (clock.ElapsedMilliseconds - lastFrameTime));
				Thread.Sleep(Math.Max(wait, 1));
			}
		}
	}
}
