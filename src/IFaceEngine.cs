/*
 * Face detection and recognition: initialize first, then getFacesFromImage per frame and
 * recognizeFace per face; training runs between startTraining and stopTraining.
 */
using System.Collections.Generic;
using System.Drawing;

namespace FaceSpeaker
{
	public interface IFaceEngine
	{
		IFace getFace();
		void initialize();
		List<IFace> getFacesFromImage(Image inFrame);
		void recognizeFace(IFace face);
		void startTraining();
		void stopTraining();
		bool addFaceForPerson(IFace face, Person person);
	}
}
