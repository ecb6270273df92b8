/*
 * Holds an Emgu CV grayscale image and converts it to a bitmap on request.
 */
using System;
using Emgu.CV;
using Emgu.CV.Structure;

namespace FaceSpeaker
{
    class OcvImage :IImage
    {
        public Image<Gray, Byte> image;

        public System.Drawing.Bitmap toBitmap()
        {
            return image.ToBitmap();
        }
    }
}
