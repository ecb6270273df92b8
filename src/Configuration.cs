/*
 * Key-value string settings, starting with a default of four face engines.
 */
using System.Collections.Generic;

namespace FaceSpeaker
{
    public class Configuration : Dictionary<string, string>
    {
        public Configuration()
        {
            this["NumberOfFaceEngines"] = "4";
        }
    }
}
