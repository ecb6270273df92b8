using System;
using System.Drawing ;

namespace FaceSpeaker
{
    public class Frame : IComparable<Frame>
    {
        public static int largestID ;

        public int id;

        public long timeCaptured;
        public Image image;
        public IFace[] faces;

        public Frame nextFrame; //next frame in the frame chain from the prev frame


        public Frame(FaceSpeaker program, Image inImage)
        {
            //update the next id to be used
            id = largestID;
            // The static counter gives frames rising ids starting at zero, so the first frame is
            // 0.
            largestID++;

            //time captured
            timeCaptured = program.currentTime;

            //image
            image = inImage;
        }

        public int CompareTo(Frame f)
        {
            // Frames sort by capture order because ids only increase.
            return id.CompareTo(f.id);
        }

    }
}
