/*
 * Builds in code the object tree the player scripts look up by name: a tagged main camera, touch
 * and event-system objects, a caption, a flat or VR UI tree, and a player object with VideoCtrl
 * and MediaCenter. Scene keeps the roots and reads UI state back through slash paths under the UI
 * root. The caller must set MediaCenter.mediaInfo before the first frame, because MediaCenter's
 * Start takes the UI from VideoCtrl.uiPart and then plays that field.
 */
using System;
using Media;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>The scene that the player's scripts expect, built as the Unity scene would hold it.</summary>
    public class Scene
    {
        /// <summary>
        /// Roots created by Build; Vr records which UI tree was built, and so which paths the
        /// properties below read.
        /// </summary>
        public GameObject Camera, Player, UI, Caption;
        public bool Vr;

        /// <summary>
        /// Paths are relative to the UI root, with segments split by '/'; a path that was not built
        /// gives null, and the members below then throw NullReferenceException.
        /// </summary>
        public Transform Find(string path) { return UI.transform.Find(path); }

        /// <summary>The flat UI's replay button, or the VR end panel, is showing.</summary>
        public bool EndShown
        {
            // activeSelf reads only the node's own flag; the VR end panel starts inactive, so in
            // VR this is false until something activates that panel.
            get { return Find(Vr ? "Vr_Play_End_Panel" : "ReplayBtn").gameObject.activeSelf; }
        }

        /// <summary>What the UI shows of the time: "current / total" (flat), or the current time (VR).</summary>
        public string TimeText
        {
            get
            {
                if (Vr) return Text("Vr_Video_Panel/Slider/Handle Slide Area/Handle/bg/Text_time");
                return Text("BottomBar/CurVideoTimeTxt") + " / " + Text("BottomBar/TotalVideoTimeTxt");
            }
        }

        public string CaptionText { get { return Caption.transform.Find("CaptionText").GetComponent<Text>().text; } }

        public string Text(string path) { return Find(path).GetComponent<Text>().text; }
    }

    public static class SceneBuilder
    {
        /// <summary>Builds the scene with the flat UI, or the VR UI; MediaCenter plays MediaCenter.mediaInfo at the first frame.</summary>
        public static Scene Build(bool vr)
        {
            Scene s = new Scene { Vr = vr };
            // The MainCamera tag is what makes Camera.main, and so SDKAdapter.GetCurrntCamera,
            // return this camera.
            s.Camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraRotateCtrl));
            s.Camera.tag = "MainCamera";
            new GameObject("EasyTouch", typeof(EasyTouch));
            new GameObject("EventSystem", typeof(EventSystem));

            s.Caption = new GameObject("Caption", typeof(RectTransform));
            Node(s.Caption, "CaptionText", typeof(Text)).transform.position = new Vector3(0, 0, 3);
            s.Caption.AddComponent<CaptionController>();

            s.UI = new GameObject(vr ? "VrPlayerUI" : "BakePlayerUI", typeof(RectTransform));
            if (vr) BuildVrUI(s.UI);
            else BuildFlatUI(s.UI);

            s.Player = new GameObject("Player");
            // uiPart has to be set here, before the first frame, when MediaCenter's Start looks
            // for a BasePlayerUI on it.
            s.Player.AddComponent<VideoCtrl>().uiPart = s.UI;
            s.Player.AddComponent<MediaCenter>();
            return s;
        }

        static void BuildFlatUI(GameObject ui)
        {
            GameObject top = Node(ui, "TopBar");
            top.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 100);
            Node(top, "BackBtn", typeof(Button));
            Node(top, "TitleTxt", typeof(Text));
            GameObject bottom = Node(ui, "BottomBar");
            bottom.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 120);
            Node(bottom, "CurVideoTimeTxt", typeof(Text));
            Node(bottom, "TotalVideoTimeTxt", typeof(Text));
            Slider(bottom, "ProgressSlider");
            Node(bottom, "VolumeSlider", typeof(Slider));
            Node(bottom, "VolumePercent", typeof(Text));
            Node(bottom, "VolumeBtn", typeof(Image), typeof(Button));
            Node(ui, "PlayBtn", typeof(Button));
            Node(ui, "ReplayBtn", typeof(Button));
            // Added after every child exists, so any lookup of its children made as soon as it is
            // added already finds them.
            ui.AddComponent<BakePlayerUICtrl>();
        }

        static void BuildVrUI(GameObject ui)
        {
            GameObject video = Node(ui, "Vr_Video_Panel");
            GameObject slider = Slider(video, "Slider");
            // Builds Slider/Handle Slide Area/Handle/bg/Text_time under the video panel, the path
            // TimeText reads in VR.
            Node(Node(Node(Node(slider, "Handle Slide Area"), "Handle"), "bg"), "Text_time", typeof(Text));
            foreach (string b in new[] { "Button_Play", "Button_Pause", "Button_Exit", "Button_Add_Volum", "Button_Reduce_Volum" })
                Node(video, b, typeof(Button));
            GameObject pic = Node(ui, "Vr_Pic_Panel");
            Node(pic, "Button_Exit", typeof(Button));
            GameObject cont = Node(ui, "Vr_Video_ContinuePlay_Panel");
            Node(cont, "Button_Continue", typeof(Button));
            Node(cont, "Text_tips", typeof(Text));
            GameObject end = Node(ui, "Vr_Play_End_Panel");
            Node(end, "Button_Replay_bg", typeof(Button));
            // All four panels start hidden, so EndShown is false until the end panel is activated.
            foreach (GameObject panel in new[] { video, pic, cont, end }) panel.SetActive(false);
            ui.AddComponent<VrPlayerUIContrl>();
        }

        static GameObject Slider(GameObject parent, string name)
        {
            GameObject slider = Node(parent, name);
            Node(Node(slider, "BufferArea"), "Buffer");
            slider.AddComponent<VRVideoSlider>();
            return slider;
        }

        static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the new node's local position, rotation and scale as created,
            // instead of changing them to keep its world pose under the parent.
            go.transform.SetParent(parent.transform, false);
            foreach (Type c in components) go.AddComponent(c);
            return go;
        }
    }
}
