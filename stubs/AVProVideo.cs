// Stand-in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): no decoding; it reads a
// video's width, height and duration with TagLibSharp, and its playing time runs on the clock.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(float timeMs);
        void SetVolume(float volume);
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        int GetVideoWidth();
        int GetVideoHeight();
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL }

        public string m_VideoPath;
        public bool m_AutoOpen;
        Task<TagLib.Properties> opened = Task.FromResult<TagLib.Properties>(null);
        readonly Stopwatch playing = new Stopwatch();
        float seekMs, volume = 1f;

        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }

        /// <summary>
        /// The location argument is ignored, and AbsolutePathOrURL is its only value here; AVPro's
        /// FileLocation also has folder-relative locations.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay)
        {
            m_VideoPath = path;
            opened = Task.Run(async () =>
            {
                string file = path;
                if (path.StartsWith("http://") || path.StartsWith("https://"))
                {
                    file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Path.GetExtension(new Uri(path).AbsolutePath));
                    File.WriteAllBytes(file, await Engine.http.GetByteArrayAsync(path));
                }
                else if (path.StartsWith("file://")) file = new Uri(path).LocalPath;
                using (TagLib.File media = TagLib.File.Create(file)) return media.Properties;
            });
            if (autoPlay) Play();
            return true;
        }

        TagLib.Properties Properties { get { return opened.IsCompletedSuccessfully ? opened.Result : null; } }
        public int GetVideoWidth() { return Properties?.VideoWidth ?? 0; }
        public int GetVideoHeight() { return Properties?.VideoHeight ?? 0; }
        public float GetDurationMs() { return (float)(Properties?.Duration.TotalMilliseconds ?? 0); }

        public void Play() { playing.Start(); }
        public void Pause() { seekMs = GetCurrentTimeMs(); playing.Reset(); }
        public void Stop() { Pause(); }
        public void Seek(float timeMs) { seekMs = timeMs; if (playing.IsRunning) playing.Restart(); else playing.Reset(); }
        /// <summary>
        /// The volume is only stored, since nothing plays here; AVPro's SetVolume changes the
        /// playback volume.
        /// </summary>
        public void SetVolume(float value) { volume = value; }
        public float GetCurrentTimeMs() { return Math.Min(seekMs + (float)playing.Elapsed.TotalMilliseconds, GetDurationMs()); }
    }

    public class DisplayUGUI : MonoBehaviour
    {
        public MediaPlayer _mediaPlayer;
    }
}
