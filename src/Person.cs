using System;
using System.Collections.Generic;


namespace FaceSpeaker
{
    public class Person: IEquatable<Person>
    {
        /// <summary>
        /// Shared placeholder people; comparing by name matches any other person with this name.
        /// </summary>
        public static Person Nobody = new Person("nobody");
        public static Person unknown = new Person("unknown");

        public String name;
        public List<IFace> faces 
        { 
            get; 
            set; 
        }
        public List<Frame> identifiedOnFrames = new List<Frame>() ;
        public int score;

        public Person(String inName)
        {
            name = inName;
            faces = new List<IFace>() ;
        }

        public bool Equals(Person inPerson)
        {
            // Identity is by name alone, so two people with the same name are treated as equal.
            if (name == inPerson.name)
                return true;
            else
                return false;
        }

        public void addFace(IFace inFace)
        {
            faces.Add(inFace);
        }

        //check if the person is present in the frame intended
        public bool appearsContinuously(int fromFrame, int toFrame)
        {
            int no_of_frames_present_in = 0 ;
            foreach (Frame f in identifiedOnFrames)
            {
                // Both ends of the range are inclusive.
                if (f.id >= fromFrame && f.id <= toFrame)
                    no_of_frames_present_in += 1 ;
            }

            //if the number of frames is greater than the difference between the "from" and "to" frame then
            //the person appears continuously in these frames, as there was no frame from which he was absent & 
            //then reidentified in the same frame
            if (no_of_frames_present_in > toFrame - fromFrame)
                return true;
            else
                return false;
        }
    }
}
