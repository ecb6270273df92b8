/*
 * Trained persons keyed by name; trainPerson reuses a known name or creates a new person.
 */
using System.Collections.Generic;

namespace FaceSpeaker
{
	public interface IProgram
	{
		Dictionary<string, Person> trainedPersons { get; set; }
		void trainPerson(string name);
	}
}
