using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Touchless.Vision.Camera;
using Touchless.Vision.Contracts;

namespace FaceSpeaker
{
	/// <summary>
	/// Wraps the first camera Touchless reports, capturing 320x240 and handing each frame to
	/// FaceSpeaker.
	/// </summary>
	internal class DefaultCamera : ICamera
	{
		private CameraFrameSource _frameSource;
        private volatile Bitmap _latestFrame;
		FaceSpeaker _program;
		private int _targetFPS = 25;
		public int targetFPS
		{
			get
			{
				return this._targetFPS;
			}
			set
			{
				// Before start there is no frame source, so the rate is only remembered for start.
				if (this._frameSource != null)
					this._frameSource.Camera.Fps = value;
				this._targetFPS = value;
			}
		}

		public DefaultCamera(FaceSpeaker program)
		{
			this._program = program;
			this.targetFPS = 25;
		}

		public void start()
		{
			try
			{
				// Errors here, including having no camera at all, are shown in a message box and
				// capture never starts.
				var cameras = CameraService.AvailableCameras;
				var camera = cameras.First<Camera>();

				this.setFrameSource(new CameraFrameSource(camera));
				this._frameSource.Camera.CaptureWidth = 320;
				this._frameSource.Camera.CaptureHeight = 240;
				this._frameSource.Camera.Fps = this.targetFPS;
				this._frameSource.NewFrame += OnImageCaptured;
				this._frameSource.StartFrameCapture();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		public void stop()
		{
			this.thrashOldCamera();
		}

		public System.Drawing.Image getImage()
		{
			// Waits for the first frame while capture runs; with none running there is no image.
			while (this._latestFrame == null && this._frameSource != null)
				Thread.Sleep(10);
			Bitmap latestFrame = this._latestFrame;
			if (latestFrame == null)
				return null;
			// The capture thread copies the same bitmap, and GDI+ lets one thread at a time use it.
			lock (latestFrame)
				return new Bitmap(latestFrame);
		}

		public void OnImageCaptured(Touchless.Vision.Contracts.IFrameSource frameSource, Touchless.Vision.Contracts.Frame frame, double fps)
		{
			this._latestFrame = frame.Image;
			this._program.approximateFramesPerSecond = fps;
			// A copy is passed on because _latestFrame is replaced by the next capture; onNewImage
			// keeps copies of its own.
			Bitmap copy;
			lock (frame.Image)
				copy = new Bitmap(frame.Image);
			this._program.onNewImage(copy);
			copy.Dispose();
		}

		private void setFrameSource(CameraFrameSource cameraFrameSource)
		{
			if (this._frameSource == cameraFrameSource)
				return;

			this._frameSource = cameraFrameSource;
		}

		private void thrashOldCamera()
		{
			if (this._frameSource != null)
			{
				this._frameSource.Camera.Dispose();
				this.setFrameSource(null);
			}
		}
	}
}
