/*
 * Tests HashUtil counting and SpeechUtil's speaking modes. Console output is captured as the
 * spoken text, and each test starts only once earlier speech has finished.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using JalreTor.Common;
using Xunit;

namespace JalreTor.Tests
{
    public class CommonTests : IDisposable
    {
        // The voice writes each text it speaks to the console.
        private readonly StringWriter _spoken = new StringWriter();
        /// <summary>
        /// The real console is kept so that Dispose can restore it after capturing.
        /// </summary>
        private readonly TextWriter _console = Console.Out;
        private readonly SpeechUtil _speech = SpeechUtil.GetInstance();

        public CommonTests()
        {
            Console.SetOut(_spoken);
            _speech.SetVoiceRate(10);
            // This waits so that speech left over from a previous test does not make the voice
            // look busy.
            WaitUntilDone();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }

        private void WaitUntilDone()
        {
            // The loop polls every 20 ms with no timeout, so a voice that never reports done hangs
            // here.
            while (!_speech.IsDone())
            {
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void IncHashValueAddsToACountOrStartsItAndLeavesAnythingElse()
        {
            Hashtable counts = new Hashtable();
            HashUtil.IncHashValue(counts, "the", 2);
            HashUtil.IncHashValue(counts, "the", 3);
            Assert.Equal(5, counts["the"]);

            counts["a"] = "word";
            HashUtil.IncHashValue(counts, "a", 1);
            // The string makes the cast fail, so the value is left as it was.
            Assert.Equal("word", counts["a"]);
        }

        [Fact]
        public void SaySpeaksWithoutWaiting()
        {
            _speech.Say("It is a truth universally acknowledged");
            // IsDone is false right after the call, which shows that Say returns while still
            // speaking.
            Assert.False(_speech.IsDone());
            Assert.Contains("It is a truth universally acknowledged", _spoken.ToString());
        }

        [Fact]
        public void SayIfNotSpeakingSpeaksOnlyWhenIdle()
        {
            _speech.Say("It is a truth universally acknowledged");
            // This arrives while the first sentence is still being spoken, so it is dropped rather
            // than queued.
            _speech.SayIfNotSpeaking("skipped");
            WaitUntilDone();
            _speech.SayIfNotSpeaking("spoken");

            Assert.DoesNotContain("skipped", _spoken.ToString());
            Assert.Contains("spoken", _spoken.ToString());
        }

        [Fact]
        public void SayPurgeDropsWhatIsBeingSpoken()
        {
            // Joining 100 null strings gives 99 spaces, which become "word " 99 times, long enough
            // to still be speaking.
            _speech.Say(string.Join(" ", new string[100]).Replace(" ", "word "));
            _speech.SayPurge("Stop");
            Thread.Sleep(1000);
            // A second later the long text is done, which shows that SayPurge cut it short.
            Assert.True(_speech.IsDone());
            Assert.Contains("Stop", _spoken.ToString());
        }
    }
}
