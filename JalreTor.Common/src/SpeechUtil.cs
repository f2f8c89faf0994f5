/*
 * Wraps one shared SAPI voice so callers can queue, interrupt or conditionally speak text
 * asynchronously. Each speak method tries the instance lock without waiting, so a call that finds
 * another thread inside simply drops its message.
 */
using SpeechLib;
using System.Threading;
namespace JalreTor.Common
{
    public class SpeechUtil
    {
        private static SpeechUtil _speech;
        private SpVoice _voice;
        /// <summary>
        /// Async makes Speak return at once, so the lock is held only while the text is queued.
        /// </summary>
        private SpeechVoiceSpeakFlags _spflags;
        /// <summary>
        /// Purge discards queued and current speech before this message starts.
        /// </summary>
        private SpeechVoiceSpeakFlags _spflagsPurge;

        public static SpeechUtil GetInstance()
        {
            if (_speech == null)
            {
                _speech = new SpeechUtil();
            }
            return _speech;
        }

        private SpeechUtil()
        {
            _spflags = SpeechVoiceSpeakFlags.SVSFlagsAsync;
            _spflagsPurge = SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak | SpeechVoiceSpeakFlags.SVSFlagsAsync;
            _voice = new SpVoiceClass();
        }

        public void SetVoiceRate(int rate)
        {
            _voice.Rate = rate;
        }

        public  void Say(string msg)
        {
            if (Monitor.TryEnter(this, 0))
            {
                try
                {
                    _voice.Speak(msg, _spflags);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        public void SayIfNotSpeaking(string msg)
        {
            if (Monitor.TryEnter(this, 0))
            {
                try
                {
                    // Speaks only when the voice has finished all queued text; otherwise the
                    // message is dropped.
                    if (IsDone())
                    {
                        _voice.Speak(msg, _spflags);
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            
        }
        public bool IsDone()
        {
            // SRSEDone is reported once the voice has nothing left to speak.
            return _voice.Status.RunningState == SpeechRunState.SRSEDone;
        }

        public void SayPurge(string msg)
        {
            if (Monitor.TryEnter(this, 0))
            {

                try
                {

                    _voice.Speak(msg, _spflagsPurge);

                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
    }   
}
