using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Media;
using PlayerHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Player.Tests
{
    /// <summary>Drives the engine stand-in as the host does; each test class tears its scene down.</summary>
    public abstract class HostTest : IDisposable
    {
        protected Scene scene;

        /// <summary>A copy of the test clip, with the named caption files beside it, in a folder of its own.</summary>
        protected static string Media(params string[] captions)
        {
            // Each clip gets its own folder, so caption files copied for one test are never beside
            // another test's clip.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in captions) File.Copy(Data(f), Path.Combine(dir, f));
            File.Copy(Data("clip.avi"), Path.Combine(dir, "clip.avi"));
            return Path.Combine(dir, "clip.avi");
        }

        protected static string Data(string name) { return Path.Combine(AppContext.BaseDirectory, "data", name); }

        /// <summary>
        /// Sets the static media info before building the scene; tests share this engine state and
        /// must run one at a time.
        /// </summary>
        protected Scene Start(string video, bool vr, int passedTime = 0)
        {
            MediaCenter.mediaInfo = new MediaInfo { path = video, name = Path.GetFileName(video), passedTime = passedTime };
            scene = SceneBuilder.Build(vr);
            // Two 50 ms frames so the new scene's components start up.
            Frames(0.1f);
            return scene;
        }

        /// <summary>Runs frames in real time until the condition holds.</summary>
        protected static void Until(Func<bool> condition, double seconds = 15)
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!condition())
            {
                // Fails instead of hanging once the time limit passes.
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(10);
                double now = clock.Elapsed.TotalSeconds;
                EngineHost.Frame((float)(now - last));
                last = now;
            }
        }

        /// <summary>Runs frames of 50 ms of game time, without waiting.</summary>
        protected static void Frames(float seconds)
        {
            // The step count is about seconds / 0.05; float sums of 0.05f can add or drop one
            // step.
            for (float t = 0; t < seconds; t += 0.05f) EngineHost.Frame(0.05f);
        }

        protected static void Mouse(float x, float y, bool down)
        {
            Input.SetMouse(new Vector3(x, y, 0), down);
            // Each mouse change gets its own 20 ms frame so input sees it.
            EngineHost.Frame(0.02f);
        }

        /// <summary>A tap, then the double-tap time passing.</summary>
        protected static void Tap()
        {
            Mouse(500, 500, true);
            Mouse(500, 500, false);
            // 0.4 s passes so the next press is not taken as a double tap.
            Frames(0.4f);
        }

        protected GameObject UI(string path) { return scene.Find(path).gameObject; }

        public virtual void Dispose()
        {
            // Releases the mouse so a held button does not carry into the next test.
            Input.SetMouse(Vector3.zero, false);
            EngineHost.Frame(0.02f);
            EngineHost.DestroyAll();
            // Static flags are reset because the next test reuses the same engine state.
            EngineHost.QuitRequested = false;
            EngineHost.PointerOverUI = false;
        }
    }
}
