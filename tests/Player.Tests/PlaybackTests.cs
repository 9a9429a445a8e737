/*
 * Plays the test clip in real time through HostTest.Until. It checks the time text, the progress
 * slider, the texture handed to the projection, seeking, kept volume and mute settings, resuming
 * from a passed time in VR, and SRT and ASS captions. The expected times put the clip at four
 * seconds, with a red top half.
 */
using System.Collections.Generic;
using System.IO;
using Media;
using OBMENEX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Player.Tests
{
    public class PlaybackTests : HostTest
    {
        /// <summary>
        /// The progress slider sits in a different panel for VR and flat scenes.
        /// </summary>
        float SliderValue { get { return UI(scene.Vr ? "Vr_Video_Panel/Slider" : "BottomBar/ProgressSlider").GetComponent<VRVideoSlider>().value; } }

        /// <summary>
        /// Averages one texture row, dividing each pixel by the width as it is added, so the sum is
        /// the mean colour.
        /// </summary>
        static Color Average(Texture2D tex, int row)
        {
            Color sum = new Color(0, 0, 0);
            foreach (Color c in tex.GetPixels(0, row, tex.width, 1)) sum = new Color(sum.r + c.r / tex.width, sum.g + c.g / tex.width, sum.b + c.b / tex.width);
            return sum;
        }

        [Fact]
        public void PlaysToTheEndIntoTheProjectionThenReplays()
        {
            Start(Media(), false);
            HashSet<string> times = new HashSet<string>();
            Texture2D tex = null;
            // Records every time text seen and re-reads the left projectee's texture on each pass,
            // so the last frame's texture is what gets checked.
            Until(() =>
            {
                times.Add(scene.TimeText);
                tex = CLProjecteeBase.m_left.GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                return scene.EndShown;
            });
            Assert.Contains("00:01 / 00:04", times);
            Assert.Contains("00:03 / 00:04", times);
            Assert.True(SliderValue > 0.7f);

            // the frame is flipped into the texture in its own colours: the clip's red top half is at the texture's top rows
            Assert.Equal(2800, tex.width);
            // GetPixels counts rows from the bottom, so row 1300 lies above row 100. A red sample
            // there checks both the row order and the channel order of the frame.
            Color top = Average(tex, 1300), bottom = Average(tex, 100);
            Assert.True(top.r > 0.8f && top.g < 0.2f && top.b < 0.2f, top.ToString());
            // A summed channel difference above 0.3 shows that the bottom half is not the same
            // red.
            Assert.True(System.Math.Abs(bottom.r - top.r) + System.Math.Abs(bottom.g - top.g) + System.Math.Abs(bottom.b - top.b) > 0.3f, bottom.ToString());

            // Replay must hide the end panel at once and play from the start again.
            EngineHost.Click(UI("ReplayBtn"));
            Assert.False(scene.EndShown);
            Until(() => scene.TimeText == "00:01 / 00:04");
            Until(() => scene.EndShown);
        }

        [Fact]
        public void DraggingTheProgressSliderSeeks()
        {
            Start(Media(), false);
            Until(() => scene.TimeText == "00:00 / 00:04");
            GameObject slider = UI("BottomBar/ProgressSlider");
            // The value is set between begin and end drag, as a real drag would set it; 0.75 of 4
            // s is expected to seek to 3 s within 1.2 s.
            EngineHost.Send<IBeginDragHandler>(slider, (h, d) => h.OnBeginDrag(d));
            slider.GetComponent<VRVideoSlider>().value = 0.75f;
            EngineHost.Send<IEndDragHandler>(slider, (h, d) => h.OnEndDrag(d));
            Until(() => scene.TimeText == "00:03 / 00:04", 1.2);
            Until(() => scene.EndShown, 2);
        }

        [Fact]
        public void VolumeAndMuteAreKeptForTheNextStart()
        {
            // With prefs cleared, the volume is expected to start at 80%.
            PlayerPrefs.DeleteAll();
            Start(Media(), false);
            Frames(0.3f);
            Assert.Equal("80%", scene.Text("BottomBar/VolumePercent"));
            UI("BottomBar/VolumeSlider").GetComponent<Slider>().value = 30;
            EngineHost.Click(UI("BottomBar/VolumeBtn"));
            // Tears the first scene down mid-test so that a second Start can run.
            Dispose();

            // Reload re-reads the stored prefs, so the second start sees the saved 30 and SoundOff
            // 1.
            PlayerPrefs.Reload();
            Start(Media(), false);
            Frames(0.3f);
            Assert.Equal("30%", scene.Text("BottomBar/VolumePercent"));
            Assert.Equal(30f, UI("BottomBar/VolumeSlider").GetComponent<Slider>().value);
            Assert.Equal("静音-图标", UI("BottomBar/VolumeBtn").GetComponent<Image>().sprite.texture.name);
            Assert.Equal(1, PlayerPrefs.GetInt("SoundOff"));
        }

        [Fact]
        public void ResumesFromThePassedTimeThroughTheVrContinuePanel()
        {
            // A passed time of 2000 ms is offered as "00:00:02"; for 0.5 s with the panel up, the
            // end panel must not appear.
            Start(Media(), true, 2000);
            GameObject panel = UI("Vr_Video_ContinuePlay_Panel");
            Assert.True(panel.activeSelf);
            Assert.Contains("00:00:02", scene.Text("Vr_Video_ContinuePlay_Panel/Text_tips"));
            Frames(0.5f);
            Assert.False(scene.EndShown);

            EngineHost.Click(UI("Vr_Video_ContinuePlay_Panel/Button_Continue"));
            Assert.False(panel.activeSelf);
            // Continue is expected to resume at the 2 s mark, not from the start.
            Until(() => scene.TimeText == "00:02", 1.5);
            Until(() => scene.EndShown, 3);
        }

        [Fact]
        public void CaptionsFromSrtShowInStepInFrontOfTheCamera()
        {
            Start(Media("clip.srt"), false);
            // Two-line captions keep their line break as "\n".
            Until(() => scene.CaptionText == "你好\nHello");
            Until(() => scene.CaptionText == "Second caption");

            // After a 90 degree yaw, the caption is expected 3 units along the camera's new
            // forward, the +x axis, and 2 units below.
            scene.Camera.transform.eulerAngles = new Vector3(0, 90, 0);
            Frames(0.05f);
            Vector3 pos = scene.Caption.transform.Find("CaptionText").position;
            Assert.True(Vector3.Distance(new Vector3(3, -2, 0), pos) < 0.01f, pos.ToString());
        }

        [Fact]
        public void CaptionsFromAssShowInStep()
        {
            Start(Media("clip.ass"), false);
            Until(() => scene.CaptionText == "First, with commas, kept");
            Until(() => scene.CaptionText == "Second ASS line");
        }

        [Fact]
        public void AVideoWithoutCaptionFileShowsNone()
        {
            Start(Media(), false);
            // Stops at the end of the video or at the first caption text, whichever comes first.
            Until(() => scene.EndShown || scene.CaptionText != "");
            Assert.Equal("", scene.CaptionText);
        }
    }
}
