// Stand-in for Plugin.SimpleAudioPlayer: the phone's speaker. It keeps the loaded sound and
// whether it plays, and says when it starts or stops; no sound comes out.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public class SimpleAudioPlayer
    {
        Stream sound;
        public bool IsPlaying { get; private set; }

        public bool Load(Stream audioStream)
        {
            Stop();
            sound = audioStream;
            return audioStream != null;
        }

        public void Play() => Playing(sound != null);

        public void Stop() => Playing(false);

        void Playing(bool playing)
        {
            if (playing != IsPlaying) Console.WriteLine(playing ? "(speaker) plays the music" : "(speaker) stops");
            IsPlaying = playing;
        }
    }

    public static class CrossSimpleAudioPlayer
    {
        public static SimpleAudioPlayer Current { get; } = new SimpleAudioPlayer();
    }
}
