// Stand-in for the project's customised Vlc.DotNet.Core: VlcMediaPlayer and its event args, handing the work on to
// LibVLCSharp over the system's libvlc. Video is decoded into Width x Height RV24 frames in memory
// (MemoryRenderer.CurrentBytes is the newest), handed over as the customised library hands them: rows from the top,
// 3 bytes a pixel in B,G,R order (libvlc writes R,G,B). Audio is played into memory so that no sound device is
// needed, libvlc's events are forwarded, and a Time or Position set while stopped or ended takes effect at the next Play.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using LibVLCSharp.Shared;

namespace Vlc.DotNet.Core
{
    public class VlcMediaPlayerPlayingEventArgs : EventArgs { }
    public class VlcMediaPlayerEndReachedEventArgs : EventArgs { }

    public class VlcMediaPlayerPositionChangedEventArgs : EventArgs
    {
        public float NewPosition { get; private set; }
        public VlcMediaPlayerPositionChangedEventArgs(float position) { NewPosition = position; }
    }

    public class VlcMediaPlayerTimeChangedEventArgs : EventArgs
    {
        public long NewTime { get; private set; }
        public VlcMediaPlayerTimeChangedEventArgs(long time) { NewTime = time; }
    }

    public class VlcMediaPlayerBufferingEventArgs : EventArgs
    {
        public float NewCache { get; private set; }
        public VlcMediaPlayerBufferingEventArgs(float cache) { NewCache = cache; }
    }

    /// <summary>Receives the decoded video frames in memory.</summary>
    public sealed class MemoryRenderer : IDisposable
    {
        IntPtr m_Buffer;
        int m_Size;
        volatile byte[] m_Current;

        /// <summary>The newest decoded frame (Width x Height, 3 bytes a pixel, B,G,R), or null before the first.</summary>
        public byte[] CurrentBytes { get { return m_Current; } }

        internal void Attach(MediaPlayer player, int width, int height)
        {
            m_Size = width * height * 3;
            m_Buffer = Marshal.AllocHGlobal(m_Size);
            player.SetVideoFormat("RV24", (uint)width, (uint)height, (uint)(width * 3));
            player.SetVideoCallbacks(Lock, null, Display);
        }

        IntPtr Lock(IntPtr opaque, IntPtr planes)
        {
            Marshal.WriteIntPtr(planes, m_Buffer);
            return IntPtr.Zero;
        }

        void Display(IntPtr opaque, IntPtr picture)
        {
            byte[] frame = new byte[m_Size];
            Marshal.Copy(m_Buffer, frame, 0, m_Size);
            for (int i = 0; i < m_Size; i += 3)
            {
                byte r = frame[i];
                frame[i] = frame[i + 2];
                frame[i + 2] = r;
            }
            m_Current = frame;
        }

        public void Dispose()
        {
            if (m_Buffer != IntPtr.Zero) Marshal.FreeHGlobal(m_Buffer);
            m_Buffer = IntPtr.Zero;
        }
    }

    public sealed class AudioManagement
    {
        readonly VlcMediaPlayer m_Owner;
        internal int m_Volume = 100;
        internal AudioManagement(VlcMediaPlayer owner) { m_Owner = owner; }

        /// <summary>0..100 (and above): what was set, handed to libvlc now and again at each start of playback,
        /// since libvlc has no audio output to hold it before playing and cannot read it back from the memory output.</summary>
        public int Volume
        {
            get { return m_Volume; }
            set
            {
                m_Volume = value;
                m_Owner.m_Player.Volume = value;
            }
        }
    }

    public sealed class VlcMediaPlayer : IDisposable
    {
        LibVLC m_LibVLC;
        internal MediaPlayer m_Player;
        Uri m_Uri;
        Media m_Media;
        long? m_PendingTime;
        float? m_PendingPosition;

        public int Width { get; set; }
        public int Height { get; set; }
        public MemoryRenderer MemoryRenderer { get; private set; }
        public AudioManagement Audio { get; private set; }

        public event EventHandler<VlcMediaPlayerPlayingEventArgs> Playing;
        public event EventHandler<VlcMediaPlayerPositionChangedEventArgs> PositionChanged;
        public event EventHandler<VlcMediaPlayerEndReachedEventArgs> EndReached;
        public event EventHandler<VlcMediaPlayerTimeChangedEventArgs> TimeChanged;
        public event EventHandler<VlcMediaPlayerBufferingEventArgs> Buffering;

        /// <param name="vlcLibDirectory">Where the Windows build keeps libvlc; the system's libvlc is used here.</param>
        public VlcMediaPlayer(DirectoryInfo vlcLibDirectory)
        {
            MemoryRenderer = new MemoryRenderer();
            Audio = new AudioManagement(this);
        }

        public void Init()
        {
            LibVLCSharp.Shared.Core.Initialize();
            m_LibVLC = new LibVLC("--quiet", "--no-video-title-show");
            m_Player = new MediaPlayer(m_LibVLC);
            MemoryRenderer.Attach(m_Player, Width, Height);
            m_Player.SetAudioFormat("S16N", 44100, 2);
            m_Player.SetAudioCallbacks((data, samples, count, pts) => { }, null, null, null, null);
            m_Player.Playing += (s, e) =>
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_ => m_Player.Volume = Audio.m_Volume);
                Raise(Playing, new VlcMediaPlayerPlayingEventArgs());
            };
            m_Player.PositionChanged += (s, e) => Raise(PositionChanged, new VlcMediaPlayerPositionChangedEventArgs(e.Position));
            m_Player.EndReached += (s, e) => Raise(EndReached, new VlcMediaPlayerEndReachedEventArgs());
            m_Player.TimeChanged += (s, e) => Raise(TimeChanged, new VlcMediaPlayerTimeChangedEventArgs(e.Time));
            m_Player.Buffering += (s, e) => Raise(Buffering, new VlcMediaPlayerBufferingEventArgs(e.Cache));
        }

        void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null) handler(this, args);
        }

        /// <summary>The media to play; it is opened at Play.</summary>
        public void SetMedia(Uri uri)
        {
            m_Uri = uri;
        }

        bool Stopped
        {
            get
            {
                VLCState s = m_Player.State;
                return s == VLCState.Stopped || s == VLCState.Ended || s == VLCState.NothingSpecial || s == VLCState.Error;
            }
        }

        /// <summary>Plays, or resumes after Pause; from stopped or ended, from the Time or Position set meanwhile.</summary>
        public void Play()
        {
            if (Stopped && m_Uri != null)
            {
                long start = m_PendingTime ?? (long)((m_PendingPosition ?? 0f) * Math.Max(0, Length));
                m_PendingTime = null;
                m_PendingPosition = null;
                if (m_Media != null) m_Media.Dispose();
                m_Media = start > 0
                    ? new Media(m_LibVLC, m_Uri, ":start-time=" + (start / 1000.0).ToString(CultureInfo.InvariantCulture))
                    : new Media(m_LibVLC, m_Uri);
                m_Player.Media = m_Media;
            }
            m_Player.Play();
        }

        public void Pause() { m_Player.SetPause(true); }
        public void Stop() { m_Player.Stop(); }
        public bool IsPlaying() { return m_Player.IsPlaying; }

        /// <summary>The media's length in ms, also once it has stopped.</summary>
        public long Length
        {
            get
            {
                long l = m_Player.Length;
                return l > 0 || m_Media == null ? l : m_Media.Duration;
            }
        }

        public long Time
        {
            get { return m_Player.Time; }
            set
            {
                if (Stopped) { m_PendingTime = value; m_PendingPosition = null; }
                else m_Player.Time = value;
            }
        }

        public float Position
        {
            get { return m_Player.Position; }
            set
            {
                if (Stopped) { m_PendingPosition = value; m_PendingTime = null; }
                else m_Player.Position = value;
            }
        }

        public string AspectRatio { get { return m_Player.AspectRatio; } }

        public void Dispose()
        {
            m_Player.Dispose();
            if (m_Media != null) m_Media.Dispose();
            m_LibVLC.Dispose();
        }
    }
}
