/*
 * Speaks messages through the System.Speech synthesizer, announcing readiness when constructed.
 */
using System;
using System.Speech.Synthesis;

namespace FaceSpeaker
{
    class SapiMessageOutput : IMessageOutput
    {
        private SpeechSynthesizer synth;
        public bool outputMessage(String message)
        {
            // Cancelling queued speech first makes each new message interrupt any earlier one
            // still playing.
            synth.SpeakAsyncCancelAll();
            synth.SpeakAsync(message);
            return true;
        }

        public SapiMessageOutput() {
            synth = new SpeechSynthesizer();
            synth.SpeakAsync("speech synthesizer initialized");
        }
    }
}
