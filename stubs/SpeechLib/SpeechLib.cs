// A stand-in for Windows' SAPI voice (the COM interop SpeechLib), which is not here: it keeps a
// voice's time and writes each text to the console, one line, in place of the sound.
using System;
using System.Threading;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2
    }

    public enum SpeechRunState
    {
        SRSEDone = 1,
        SRSEIsSpeaking = 2
    }

    public interface ISpeechVoiceStatus
    {
        SpeechRunState RunningState { get; }
    }

    public interface SpVoice
    {
        int Rate { get; set; }
        ISpeechVoiceStatus Status { get; }
        void Speak(string Text, SpeechVoiceSpeakFlags Flags);
    }

    public class SpVoiceClass : SpVoice
    {
        // About 150 words a minute at rate 0.
        private const double MillisecondsPerWord = 400;

        // When everything queued has been spoken.
        private DateTime _doneAt = DateTime.UtcNow;

        public int Rate { get; set; }

        public ISpeechVoiceStatus Status
        {
            get
            {
                lock (this)
                {
                    return new VoiceStatus(DateTime.UtcNow < _doneAt
                        ? SpeechRunState.SRSEIsSpeaking : SpeechRunState.SRSEDone);
                }
            }
        }

        public void Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            DateTime doneAt;
            lock (this)
            {
                DateTime now = DateTime.UtcNow;
                if ((Flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0 || _doneAt < now)
                {
                    _doneAt = now;
                }
                int words = Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
                // Rate 10 speaks about three times as fast as rate 0, and -10 about a third as fast.
                _doneAt = _doneAt.AddMilliseconds(words * MillisecondsPerWord / Math.Pow(3, Rate / 10.0));
                doneAt = _doneAt;
                Console.WriteLine(Text);
            }

            while ((Flags & SpeechVoiceSpeakFlags.SVSFlagsAsync) == 0 && DateTime.UtcNow < doneAt)
            {
                Thread.Sleep(10);
            }
        }

        private sealed class VoiceStatus : ISpeechVoiceStatus
        {
            public VoiceStatus(SpeechRunState runningState)
            {
                RunningState = runningState;
            }

            public SpeechRunState RunningState { get; private set; }
        }
    }
}
