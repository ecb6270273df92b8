/*
 * Single-method contract that takes a message string and returns a bool.
 */
namespace FaceSpeaker
{
	public interface ISpeechSynthesizer
	{
		bool outputMessage(string message);
	}
}
