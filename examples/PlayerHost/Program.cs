/*
 * Parses the command line into a video path, a VR flag and a layout, and stores them in
 * MediaCenter.mediaInfo before the scene is built. It then drives EngineHost one frame at a time
 * with real elapsed time until the scene shows its end panel or a quit is requested. Once a second
 * it prints the scene's time and caption text. At the end it destroys everything and returns 0;
 * bad arguments return 2.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Media;
using UnityEngine;

namespace PlayerHost
{
    /// <summary>
    /// Starts the player on a video: PlayerHost VIDEO [--vr] [--layout NORMAL|TOP_BOTTOM|LEFT_RIGHT|TALROVEX].
    /// Runs frames in real time, prints what the UI shows once a second, and stops at the end panel or on quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string path = null;
            bool vr = false, badLayout = false;
            MEDIA_LAYOUT_TYPE layout = MEDIA_LAYOUT_TYPE.NORMAL;
            // Any argument other than the two flags becomes the path, so the last one wins; a
            // trailing "--layout" with no value also lands in the path branch.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--vr") vr = true;
                else if (args[i] == "--layout" && i + 1 < args.Length) badLayout = !Enum.TryParse(args[++i], true, out layout);
                else path = args[i];
            }
            // Enum.TryParse ignores case here, so "--layout top_bottom" is accepted.
            if (badLayout || path == null || !File.Exists(path))
            {
                Console.Error.WriteLine("usage: PlayerHost VIDEO [--vr] [--layout NORMAL|TOP_BOTTOM|LEFT_RIGHT|TALROVEX]");
                return 2;
            }
            path = Path.GetFullPath(path);
            MediaCenter.mediaInfo = new MediaInfo { path = path, name = Path.GetFileName(path), mediaLayoutType = layout };

            Scene scene = SceneBuilder.Build(vr);
            Console.WriteLine("Playing {0} ({1} UI, layout {2})", path, vr ? "VR" : "flat", layout);
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, printed = 0;
            do
            {
                double now = clock.Elapsed.TotalSeconds;
                // Each frame gets the real seconds since the previous one; the first frame gets
                // the time since the stopwatch started.
                EngineHost.Frame((float)(now - last));
                last = now;
                // Resetting printed to now, rather than adding one second, lets the printout drift
                // with sleep jitter instead of catching up in bursts.
                if (now - printed >= 1.0)
                {
                    printed = now;
                    Console.WriteLine("[{0,3:F0}s] time {1}  caption \"{2}\"", now, scene.TimeText, scene.CaptionText.Replace("\n", " / "));
                }
                Thread.Sleep(15);
            }
            while (!scene.EndShown && !EngineHost.QuitRequested);
            // When both conditions hold, the quit message wins.
            Console.WriteLine(EngineHost.QuitRequested ? "Quit." : "End of video: " + scene.TimeText);
            EngineHost.DestroyAll();
            return 0;
        }
    }
}
