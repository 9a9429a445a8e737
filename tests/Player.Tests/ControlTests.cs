/*
 * Drives the player UI through simulated mouse input, clicks and frames. It checks the flat bars,
 * the double-tap full screen, VR gaze panels, volume and seek controls, camera rotation, and a few
 * helpers. Each test starts a scene on a fresh copy of the clip through HostTest.Start, and
 * HostTest.Dispose tears it down. Frames and Tap advance game time in steps without waiting, while
 * Until runs real time so the video can actually play.
 */
using System.Collections.Generic;
using Media;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Player.Tests
{
    public class ControlTests : HostTest
    {
        /// <summary>
        /// The assertions treat y 50 as the bar hidden and -50 as shown.
        /// </summary>
        float TopBarY { get { return UI("TopBar").GetComponent<RectTransform>().anchoredPosition.y; } }

        /// <summary>
        /// Presses at (500,500), moves in equal steps to the end point, then releases, each step
        /// being a 0.02 s frame. With dx 100 and 10 steps, the first move is 10 px, past
        /// EasyTouch's 5 px tolerance, so every step is a swipe and the release is a swipe end.
        /// </summary>
        static void Swipe(float dx, float dy, int steps = 10)
        {
            Mouse(500, 500, true);
            for (int i = 1; i <= steps; i++) Mouse(500 + dx * i / steps, 500 + dy * i / steps, true);
            Mouse(500 + dx, 500 + dy, false);
        }

        [Fact]
        public void FlatTapsShowThePausedAndResumedBarsWhichHideAfterFiveSeconds()
        {
            Start(Media(), false);
            // Before any tap the bar is expected hidden.
            Assert.Equal(50f, TopBarY);
            // Tap waits 0.4 s after the release, longer than the 0.3 s double-tap time, so the tap
            // is raised as a simple tap.
            Tap();
            // 1.1 s lets the bar move fully into view, hence the two-decimal tolerance.
            Frames(1.1f);
            Assert.Equal(-50f, TopBarY, 2);
            Assert.False(UI("PlayBtn").activeSelf);
            // The second tap is expected to pause, showing the play button; the third resumes and
            // hides it.
            Tap();
            Assert.True(UI("PlayBtn").activeSelf);
            Tap();
            Assert.False(UI("PlayBtn").activeSelf);
            // The third Tap already spent 0.4 s, so 4.5 more makes 4.9 s, still under five
            // seconds; another 1.6 s makes 6.5 s, enough to hide the bar and finish the move.
            Frames(4.5f);
            Assert.Equal(-50f, TopBarY, 2);
            Frames(1.6f);
            Assert.Equal(50f, TopBarY, 2);

            // a drag keeps them shown
            Tap();
            // SetMouse is used directly here so that each step runs a 0.05 s frame instead of 0.02
            // s.
            Input.SetMouse(new Vector3(500, 500, 0), true);
            // 130 frames of 0.05 s make 6.5 s of dragging, 1 px per frame, which is longer than
            // the five-second hide time; the bar must still be shown.
            for (int i = 1; i <= 130; i++)
            {
                Input.SetMouse(new Vector3(500 + i, 500, 0), true);
                EngineHost.Frame(0.05f);
            }
            Assert.Equal(-50f, TopBarY, 2);
        }

        [Fact]
        public void FlatButtonsTitleAndVolume()
        {
            Start(Media(), false);
            Frames(0.3f);
            Assert.Equal("clip.avi", scene.Text("TopBar/TitleTxt"));

            // Setting the slider value alone, with no frame run, is expected to update both the
            // percent text and the stored "volume" pref.
            UI("BottomBar/VolumeSlider").GetComponent<Slider>().value = 40;
            Assert.Equal("40%", scene.Text("BottomBar/VolumePercent"));
            Assert.Equal(40, PlayerPrefs.GetInt("volume"));

            Image icon = UI("BottomBar/VolumeBtn").GetComponent<Image>();
            // Each click toggles the icon, so the two clicks go muted and then back.
            EngineHost.Click(UI("BottomBar/VolumeBtn"));
            Assert.Equal("静音-图标", icon.sprite.texture.name);
            EngineHost.Click(UI("BottomBar/VolumeBtn"));
            Assert.Equal("音量图标", icon.sprite.texture.name);

            // Each Tap ends with 0.4 s of frames, so the two taps stay separate: the first shows
            // the bars and the second pauses.
            Tap();
            Tap();
            Assert.True(UI("PlayBtn").activeSelf);
            EngineHost.Click(UI("PlayBtn"));
            Assert.False(UI("PlayBtn").activeSelf);

            // Back is expected to request a quit rather than end the process.
            EngineHost.Click(UI("TopBar/BackBtn"));
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void ADoubleTapTogglesFullScreenAndIsNoSimpleTap()
        {
            Start(Media(), false);
            bool full = Screen.fullScreen;
            // Both press and release pairs fall within 0.3 s, so EasyTouch raises a double tap and
            // drops the pending tap; the 0.5 s that follows shows no simple tap came, since the
            // bar stays hidden.
            Mouse(500, 500, true);
            Mouse(500, 500, false);
            Mouse(500, 500, true);
            Mouse(500, 500, false);
            Frames(0.5f);
            Assert.Equal(!full, Screen.fullScreen);
            Assert.Equal(50f, TopBarY);
        }

        /// <summary>
        /// Pitches the camera 10 degrees down and runs at most 60 frames (3 s) until the panel
        /// appears.
        /// </summary>
        void LookDownUntilThePanelShows(string panel)
        {
            scene.Camera.transform.eulerAngles = new Vector3(10, 0, 0);
            for (int i = 0; i < 60 && !UI(panel).activeSelf; i++) EngineHost.Frame(0.05f);
            Assert.True(UI(panel).activeSelf);
        }

        [Fact]
        public void VrPanelShowsWhenLookingDownAndHidesUnlessTheGazeHitsIt()
        {
            Start(Media(), true);
            // Looking down must last about two seconds: the panel is still hidden at 1.7 s and
            // shown by 2.1 s, placed 3 units along the camera's forward.
            scene.Camera.transform.eulerAngles = new Vector3(10, 0, 0);
            Frames(1.7f);
            Assert.False(UI("Vr_Video_Panel").activeSelf);
            Frames(0.4f);
            Assert.True(UI("Vr_Video_Panel").activeSelf);
            Assert.True(Vector3.Distance(scene.Camera.transform.position + scene.Camera.transform.forward * 3, scene.UI.transform.position) < 0.01f);

            // Sends a gaze hit on each of 80 frames (4 s); the panel stays up throughout, and only
            // after 3.2 s with no hits does it hide.
            for (int i = 0; i < 80; i++)
            {
                SingleInstance<EventDispatchManager>.GetInstance().DispatchEvent(EventEnum.RAY_CAST_HIT, new EventParams());
                EngineHost.Frame(0.05f);
            }
            Assert.True(UI("Vr_Video_Panel").activeSelf);
            EngineHost.Click(UI("Vr_Video_Panel/Button_Pause"));
            Frames(3.2f);
            Assert.False(UI("Vr_Video_Panel").activeSelf);

            // paused, the user looks up, then down again once the 2 s have passed: the panel shows again
            scene.Camera.transform.eulerAngles = new Vector3(-10, 0, 0);
            // Looking up is expected to keep the panel hidden even after the two-second wait.
            Frames(2.1f);
            Assert.False(UI("Vr_Video_Panel").activeSelf);
            LookDownUntilThePanelShows("Vr_Video_Panel");
        }

        [Fact]
        public void VrButtonsSliderEndPanelAndReplay()
        {
            // Clearing prefs starts volume at its default; one raise to 85 and two lowers to 75
            // imply a default of 80 and steps of 5.
            PlayerPrefs.DeleteAll();
            Start(Media(), true);
            Until(() => scene.TimeText == "00:01");
            LookDownUntilThePanelShows("Vr_Video_Panel");

            EngineHost.Click(UI("Vr_Video_Panel/Button_Pause"));
            Assert.True(UI("Vr_Video_Panel/Button_Play").activeSelf);
            Assert.False(UI("Vr_Video_Panel/Button_Pause").activeSelf);
            EngineHost.Click(UI("Vr_Video_Panel/Button_Play"));
            Assert.False(UI("Vr_Video_Panel/Button_Play").activeSelf);

            EngineHost.Click(UI("Vr_Video_Panel/Button_Add_Volum"));
            Assert.Equal(85, PlayerPrefs.GetInt("volume"));
            EngineHost.Click(UI("Vr_Video_Panel/Button_Reduce_Volum"));
            EngineHost.Click(UI("Vr_Video_Panel/Button_Reduce_Volum"));
            Assert.Equal(75, PlayerPrefs.GetInt("volume"));

            GameObject slider = UI("Vr_Video_Panel/Slider");
            // 0.75 of the clip, which is about four seconds long, seeks to 3 s, shown as "00:03".
            slider.GetComponent<VRVideoSlider>().value = 0.75f;
            EngineHost.Click(slider);
            Assert.Equal("00:03", scene.TimeText);

            // Quit is only a flag here, so frames keep running and the clip can still reach its
            // end panel.
            EngineHost.Click(UI("Vr_Video_Panel/Button_Exit"));
            Assert.True(EngineHost.QuitRequested);

            Until(() => scene.EndShown, 3);
            EngineHost.Click(UI("Vr_Play_End_Panel/Button_Replay_bg"));
            Assert.False(scene.EndShown);
            Until(() => scene.TimeText == "00:01", 3);
        }

        [Fact]
        public void VrPictureUiShowsItsPanelAndExits()
        {
            Start(Media(), true);
            // Switches the same UI object to picture mode, which is expected to bring up a
            // different panel.
            scene.UI.GetComponent<VrPlayerUIContrl>().SwitchUI(MEDIA_TYPE.PICTURE);
            LookDownUntilThePanelShows("Vr_Pic_Panel");
            EngineHost.Click(UI("Vr_Pic_Panel/Button_Exit"));
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void CameraSwipesGyroAndTouchRotation()
        {
            Start(Media(), false);
            Transform cam = scene.Camera.transform;
            CameraRotateCtrl ctrl = scene.Camera.GetComponent<CameraRotateCtrl>();
            // A 100 px swipe to the right turning yaw to 340 implies 0.2 degrees per pixel with
            // the sign reversed.
            Swipe(100, 0);
            Assert.Equal(340f, cam.eulerAngles.y, 1);

            // 1000 px down would be 200 degrees at that rate, yet pitch is expected to stop at 90.
            Swipe(0, 1000, 20);
            Assert.Equal(90f, cam.eulerAngles.x, 1);

            // With the gyro attached, an attitude of Euler(90,0,0) is expected to face the camera
            // forward, and identity to face it straight down; 3 s of frames let it settle.
            ctrl.AttachGyro();
            Input.SetGyroAttitude(Quaternion.Euler(90, 0, 0));
            Frames(3);
            Assert.True(Vector3.Distance(Vector3.forward, cam.forward) < 0.01f, cam.forward.ToString());
            Input.SetGyroAttitude(Quaternion.identity);
            Frames(3);
            Assert.True(Vector3.Distance(-Vector3.up, cam.forward) < 0.01f, cam.forward.ToString());

            ctrl.DetachGyro();
            cam.eulerAngles = Vector3.zero;
            Swipe(-100, 0);
            Assert.Equal(20f, cam.eulerAngles.y, 1);

            // Only press and move frames run; TouchRotation is called directly and is expected to
            // raise yaw from 20 to 40.
            Mouse(500, 500, true);
            Mouse(502, 500, true);
            ctrl.TouchRotation();
            Assert.Equal(40f, cam.eulerAngles.y, 1);
        }

        [Fact]
        public void UIEventListenerRelaysEachPointerEvent()
        {
            GameObject go = new GameObject("Button");
            UIEventListener listener = UIEventListener.Get(go);
            // Get must return the listener already attached, not add a second one.
            Assert.Same(listener, UIEventListener.Get(go));
            List<string> got = new List<string>();
            listener.OnClickCallBack = g => got.Add("click");
            listener.OnEnterCallBack = g => got.Add("enter");
            listener.OnExitCallBack = g => got.Add("exit");
            listener.OnSelectCallBack = g => got.Add("select");
            listener.OnPointDownCallBack = g => got.Add("down");
            listener.OnDragCallBack = d => got.Add("drag");
            listener.OnDragEndCallBack = d => got.Add("end");
            // Every relayed event must arrive exactly once and in the order sent.
            EngineHost.Click(go);
            EngineHost.Send<IPointerEnterHandler>(go, (h, d) => h.OnPointerEnter(d));
            EngineHost.Send<IPointerExitHandler>(go, (h, d) => h.OnPointerExit(d));
            EngineHost.Send<ISelectHandler>(go, (h, d) => h.OnSelect(d));
            EngineHost.Send<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d));
            EngineHost.Send<IDragHandler>(go, (h, d) => h.OnDrag(d));
            EngineHost.Send<IEndDragHandler>(go, (h, d) => h.OnEndDrag(d));
            Assert.Equal(new[] { "click", "enter", "exit", "select", "down", "drag", "end" }, got);
        }

        class Counter : SingleInstance<Counter> { }

        [Fact]
        public void SingleInstanceIsOneUntilReleased()
        {
            Counter first = SingleInstance<Counter>.GetInstance();
            Assert.Same(first, SingleInstance<Counter>.GetInstance());
            // After Release, GetInstance is expected to create a new instance.
            first.Release();
            Assert.NotSame(first, SingleInstance<Counter>.GetInstance());
        }

        [Fact]
        public void FormatLeftTimeAndDelayInvoke()
        {
            BasePlayerUI ui = new GameObject("ui").AddComponent<VrPlayerUIContrl>();
            // Input is milliseconds: 3599000 ms is 59 min 59 s and shows as mm:ss, while 3605000
            // ms is 1 h 0 min 5 s and switches to hh:mm:ss.
            Assert.Equal("00:00", ui.FormatLeftTime(0));
            Assert.Equal("59:59", ui.FormatLeftTime(3599000));
            Assert.Equal("01:00:05", ui.FormatLeftTime(3605000));

            bool called = false;
            // The callback must not run after about 0.4 s of frames, and must have run once they
            // pass the 0.5 s delay.
            ui.DelayInvoke(0.5f, () => called = true);
            Frames(0.4f);
            Assert.False(called);
            Frames(0.2f);
            Assert.True(called);
        }
    }
}
