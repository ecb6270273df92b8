/*
 * Tests the face engine and DataEngine directly, without the window. Each test builds a
 * FaceSpeaker with a null argument, takes its faceEngine and loads frames through
 * ProgramWindow.Frame. The recognition test trains persons one at a time between startTraining and
 * stopTraining, then checks each name on a fourth frame that training never saw. The data test
 * saves and reloads persons in a DataDirectory folder of its own.
 */
using System.Linq;
using Xunit;

namespace FaceSpeaker.Tests
{
	/// <summary>
	/// Face finding and recognising through the face engine as the program creates it, and the
	/// persons kept by its DataEngine.
	/// </summary>
	public class EngineTests
	{
		[Fact]
		public void FindsEachFaceInTheFrames()
		{
			IFaceEngine engine = new FaceSpeaker(null).faceEngine;
			// Each of these frames holds exactly one face; frames 1 to 3 of each person train
			// below, and frame 4 is kept back for recognising.
			foreach (string frame in new[] { "grace_1", "grace_2", "grace_3", "grace_4", "astronaut_1", "astronaut_2", "astronaut_3", "astronaut_4" })
				Assert.Single(engine.getFacesFromImage(ProgramWindow.Frame(frame)));
			// The frame "both" holds two faces, and "empty" holds none.
			Assert.Equal(2, engine.getFacesFromImage(ProgramWindow.Frame("both")).Count);
			Assert.Empty(engine.getFacesFromImage(ProgramWindow.Frame("empty")));
		}

		[Fact]
		public void NamesTrainedPersonsOnOtherFramesAndAStrangerUnknown()
		{
			var program = new FaceSpeaker(null);
			IFaceEngine engine = program.faceEngine;
			System.Action<string, string> train = (name, frames) =>
			{
				var person = new Person(name);
				// Each training round wraps its samples in startTraining and stopTraining, and the
				// person enters trainedPersons before stopTraining is called.
				engine.startTraining();
				// Repeated samples, as from a camera that stands still.
				foreach (string frame in (frames + "," + frames).Split(','))
					engine.addFaceForPerson(engine.getFacesFromImage(ProgramWindow.Frame(frame)).Single(), person);
				program.trainedPersons[name] = person;
				engine.stopTraining();
			};
			System.Func<string, IFace> recognized = frame =>
			{
				IFace face = engine.getFacesFromImage(ProgramWindow.Frame(frame)).Single();
				engine.recognizeFace(face);
				return face;
			};

			// With nobody trained there is no recognizer, and a face is still unknown.
			engine.initialize();
			// initialize runs with no one trained yet.
			Assert.Same(Person.unknown, recognized("astronaut_4").identification);

			train("Grace", "grace_1,grace_2,grace_3");
			Assert.Equal("Grace", recognized("grace_4").identification.name);
			// With only Grace trained, a stranger is not matched to her.
			Assert.Same(Person.unknown, recognized("astronaut_4").identification);

			train("Astronaut", "astronaut_1,astronaut_2,astronaut_3");
			foreach (string name in new[] { "Grace", "Astronaut" })
			{
				IFace face = recognized(name.ToLower() + "_4");
				Assert.Equal(name, face.identification.name);
				// A named result also carries a positive confidence.
				Assert.True(face.identificationConfidence > 0);
			}
		}

		[Fact]
		public void DataEngineKeepsOneSetOfFacesAPerson()
		{
			// A fresh folder as DataDirectory gives this test an empty database.
			System.AppDomain.CurrentDomain.SetData("DataDirectory", ProgramWindow.NewFolder());
			var program = new FaceSpeaker(null);
			var data = new DataEngine(program);
			var grace = new Person("Grace");
			grace.faces.AddRange(program.faceEngine.getFacesFromImage(ProgramWindow.Frame("both")));
			// The second save of the same person must neither duplicate it nor replace the object
			// held in trainedPersons.
			data.savePerson(grace);
			data.savePerson(grace);
			Assert.Same(grace, program.trainedPersons["Grace"]);

			// A new program reloading twice from the same folder still has one person with the two
			// faces of "both".
			var restarted = new FaceSpeaker(null);
			new DataEngine(restarted).loadPersons();
			new DataEngine(restarted).loadPersons();
			Assert.Equal(2, restarted.trainedPersons.Single().Value.faces.Count);
		}
	}
}
