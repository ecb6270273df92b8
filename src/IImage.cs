/*
 * Abstracts a captured image so callers can obtain a bitmap.
 */
namespace FaceSpeaker
{
    public interface IImage
    {
        System.Drawing.Bitmap toBitmap();
    }
}
