/*
 * Camera control whose targetFPS FaceSpeaker lowers when frames lag and raises otherwise.
 */
namespace FaceSpeaker
{
	public interface ICamera
	{
		void start();
		void stop();

		int targetFPS
		{
			get;
			set;
		}
	}
}
