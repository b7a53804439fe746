// Stand-in for the XNA 4.0 Framework (see README.md): sound effects and music make no sound;
// MediaPlayer keeps its State and IsRepeating.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        internal SoundEffect() { }

        public SoundEffectInstance CreateInstance() { return new SoundEffectInstance(); }
    }

    public class SoundEffectInstance
    {
        internal SoundEffectInstance() { }

        public void Play() { }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song() { }
    }

    public static class MediaPlayer
    {
        public static MediaState State { get; private set; }
        public static bool IsRepeating { get; set; }

        /// <summary>
        /// The song argument is ignored: State turns Playing for any song.
        /// </summary>
        public static void Play(Song song) { State = MediaState.Playing; }

        public static void Pause()
        {
            if (State == MediaState.Playing) State = MediaState.Paused;
        }

        public static void Resume()
        {
            if (State == MediaState.Paused) State = MediaState.Playing;
        }
    }
}
