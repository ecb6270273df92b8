/*
 * Holds one face crop as an 8-bit grayscale image that converts to and from Bitmap, plus each
 * recognizer's identification and the chosen person with its confidence.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using System.Drawing;


namespace FaceSpeaker
{
    class OcvFace : IFace
    {
        public Person[] identifications;

        public Image<Gray,byte> image { get; set; }

        public Person identification { get; set; }

        public double identificationConfidence { get; set; }

        public Bitmap getImage()
        {
            return image.ToBitmap();
        }

        public void setImage(Bitmap inImage)
        {
            image = new Image<Gray, byte>(inImage);
        }
    }
}
