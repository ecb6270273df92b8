using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using FaceSpeaker.Properties;
using Mono.Data.Sqlite;

namespace FaceSpeaker
{
	/// <summary>
	/// Keeps the trained persons in the database named by the FaceSpeakerConnectionString setting:
	/// one row a face image, under the person's name.
	/// </summary>
	public class DataEngine
	{
		private FaceSpeaker program;
		private string connectionString = Settings.Default.FaceSpeakerConnectionString;

		public DataEngine(FaceSpeaker inProgram)
		{
			this.program = inProgram;
			using (SqliteConnection connection = this.open())
			using (var command = new SqliteCommand("CREATE TABLE IF NOT EXISTS Faces (Name TEXT NOT NULL, Image BLOB NOT NULL)", connection))
			{
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Puts every stored person into trainedPersons, in place of an entry of the same name.
		/// </summary>
		public void loadPersons()
		{
			var persons = new Dictionary<string, Person>();
			using (SqliteConnection connection = this.open())
			using (var command = new SqliteCommand("SELECT Name, Image FROM Faces ORDER BY rowid", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string name = reader.GetString(0);
					if (!persons.ContainsKey(name))
						persons.Add(name, new Person(name));
					IFace face = this.program.faceEngine.getFace();
					using (var stream = new MemoryStream((byte[])reader["Image"]))
					{
						face.setImage(new Bitmap(stream));
					}
					persons[name].faces.Add(face);
				}
			}

			foreach (Person person in persons.Values)
				this.program.trainedPersons[person.name] = person;
		}

		/// <summary>
		/// Stores the person's faces in place of those stored before, and makes the person a trained
		/// one, so that the face engine's retraining takes the person in.
		/// </summary>
		public void savePerson(Person person)
		{
			using (SqliteConnection connection = this.open())
			using (SqliteTransaction transaction = connection.BeginTransaction())
			{
				this.deleteFaces(connection, person);
				foreach (IFace face in person.faces)
				{
					using (var stream = new MemoryStream())
					using (var command = new SqliteCommand("INSERT INTO Faces (Name, Image) VALUES (@name, @image)", connection, transaction))
					{
						face.getImage().Save(stream, ImageFormat.Png);
						command.Parameters.AddWithValue("@name", person.name);
						command.Parameters.AddWithValue("@image", stream.ToArray());
						command.ExecuteNonQuery();
					}
				}
				transaction.Commit();
			}

			this.program.trainedPersons[person.name] = person;
		}

		public void deletePerson(Person person)
		{
			using (SqliteConnection connection = this.open())
			{
				this.deleteFaces(connection, person);
			}
		}

		private void deleteFaces(SqliteConnection connection, Person person)
		{
			using (var command = new SqliteCommand("DELETE FROM Faces WHERE Name = @name", connection))
			{
				command.Parameters.AddWithValue("@name", person.name);
				command.ExecuteNonQuery();
			}
		}

		private SqliteConnection open()
		{
			var connection = new SqliteConnection(this.connectionString);
			connection.Open();
			return connection;
		}
	}
}
