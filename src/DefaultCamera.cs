using System;
using System.Drawing;
using System.Linq;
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
        private Bitmap _latestFrame;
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
				// Before start there is no frame source, so the rate is only remembered; start
				// then sets the camera to 25 fps regardless.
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
				this._frameSource.Camera.Fps = 25;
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
			// Busy-waits with no timeout until the first frame arrives.
			do { }
			while (this._latestFrame == null);
			return new Bitmap(this._latestFrame);
		}

		public void OnImageCaptured(Touchless.Vision.Contracts.IFrameSource frameSource, Touchless.Vision.Contracts.Frame frame, double fps)
		{
			this._latestFrame = frame.Image;
			this._program.approximateFramesPerSecond = fps;
			// A copy is passed on because _latestFrame is replaced by the next capture.
			this._program.onNewImage(new Bitmap(this._latestFrame));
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
