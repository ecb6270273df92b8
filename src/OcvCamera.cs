/*
 * Wraps an Emgu CV capture as a camera: start opens the device once, getImage yields grayscale 320
 * by 240 frames, and stop releases it.
 */
using System;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Windows.Forms;
using Emgu.CV.CvEnum;

namespace FaceSpeaker
{
    class OcvCamera : ICamera
    {
        private Capture grabber;
        /// <summary>
        /// Guards start so a second call does not open another capture while one is live.
        /// </summary>
        private bool running = false;
        public void start()
        {
            if (!running)
            {
                try
                {
                    grabber = new Capture();
                    running = true;
                }
                catch (Exception e)
                {
                    // A failed device open shows the error and ends the application instead of
                    // returning.
                    MessageBox.Show(e.Message);
                    Application.Exit();
                }
            }
        }

        public void stop()
        {
            if (grabber != null)
                grabber.Dispose();
            running = false;
        }

        public IImage getImage()
        {
            OcvImage resizedImage = new OcvImage();
            Image<Gray, Byte> grayFrame = grabber.QueryGrayFrame();
            resizedImage.image = grayFrame.Resize(320, 240, INTER.CV_INTER_CUBIC);
            // Only the resized copy is kept; the full-size frame is released here.
            grayFrame.Dispose();
            return resizedImage;
        }
        public void ocvCamera()
        {
           
        }

    }
}
