/*
 * A detected face whose identification and confidence getIdentifiedPersons weights by time.
 */
using System.Drawing;

namespace FaceSpeaker
{
	public interface IFace
	{

		Person identification
		{
			get;
			set;
		}
		double identificationConfidence
		{
			get;
			set;
		}

		void setImage(Bitmap image);
		Bitmap getImage();
	}
}
