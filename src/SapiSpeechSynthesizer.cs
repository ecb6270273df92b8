/*
 * Speaks messages through a System.Speech synthesizer, cancelling pending speech first so only the
 * latest message plays.
 */
using System;
using System.Speech.Synthesis; 

namespace FaceSpeaker
{
    class SapiSpeechSynthesizer : ISpeechSynthesizer
    {
        SpeechSynthesizer synth;
        
        public Boolean outputMessage(String message)
        {
            synth.SpeakAsyncCancelAll(); 
            synth.SpeakAsync(message);
            // Reports success immediately; speaking continues asynchronously.
            return true;
        }

        public SapiSpeechSynthesizer()
        {
   	        synth = new SpeechSynthesizer();
            synth.SpeakAsync("speech synthesizer initialized");
        }
    }
}
