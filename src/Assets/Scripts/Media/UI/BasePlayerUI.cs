/*
 * Base for player UI components. It holds the delegate fields the player binds to, declares the
 * display API that each player UI implements, and offers helpers for formatting time, delaying a
 * call and detecting a click on UI. ResetEvents sets every delegate to null so the UI can be bound
 * afresh.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Media
{
    public abstract class BasePlayerUI : MonoBehaviour
    {

        /// <summary>
        /// These are plain delegate fields rather than events: assigning with = replaces any
        /// earlier handler, and callers check for null before invoking.
        /// </summary>
        public PlayStateChangeEvent playStateChangeEvent;
        public VideoProgressDragEvent videoProgressDragEvent;
        public CapationToggleEvent capationToggleEvent;
        public CapationVerifyEvent capationVerifyEvent;
        public VolumeChangedEvent volumeChangedEvent;
        public VolumeChangedEvent volumeAdjustMentEvent;
        public SoundSwitchEvent soundSwitchEvent;

        //===============================API

        public abstract void UpdateVideoSliderPrecent(int current, int total);
        public abstract void UpdateVideoBufferPrecent(float precent);
        public abstract void UpdateVolumePrecent(float precent);
        public abstract void ShowVideoEndPanel();
		public abstract void ShowVideoContinuePanel(string message, Action<bool> callback);
        public abstract void ChangePlayStates(PlayStateEnum state);
		public abstract void SetMediaName(string mediaName);
        public abstract void ChangeBufferSliderState(bool isOpen);
        public abstract void UpdateSoundOn_OffState(bool turnOff);

        public abstract void SwitchUI(MEDIA_TYPE type);

        //================辅助功能函数

        /// <summary>
        /// 清除所有绑定的事件
        /// </summary>
        public void ResetEvents()
        {
            playStateChangeEvent = null;
            videoProgressDragEvent = null;
            capationToggleEvent = null;
            capationVerifyEvent = null;
            volumeChangedEvent = null;
            volumeAdjustMentEvent = null;
            soundSwitchEvent = null;
        }

        /// <summary>
        /// 将毫秒转换为 hh:mm:ss
        /// </summary>
        public string FormatLeftTime(int millseconds)
        {
            // Hours appear only when nonzero: 125000 ms gives "02:05" and 3725000 ms gives
            // "01:02:05". Whole days are dropped, so 25 hours gives "01:00:00".
            TimeSpan ts = TimeSpan.FromMilliseconds(millseconds);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (ts.Hours > 0)
            {
                sb.AppendFormat("{0:D2}:", ts.Hours);
            }

            sb.AppendFormat("{0:D2}:", ts.Minutes);
            sb.AppendFormat("{0:D2}", ts.Seconds);

            return sb.ToString();
        }

        /// <summary>
        /// 延迟调用（外部）
        /// </summary>
        /// <param name="delay">delay 时间</param>
        /// <param name="action">回调</param>
        public void DelayInvoke(float delay, Action action)
        {
            // The coroutine belongs to this MonoBehaviour, so it stops if the object is
            // deactivated or destroyed before the delay ends.
            StartCoroutine(_DelayInvoke(delay,action));
        }

        /// <summary>
        /// 延迟调用（内部）
        /// </summary>
        IEnumerator _DelayInvoke(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        /// <summary>
        /// 是否点击到UI
        /// </summary>
        /// <returns>true--是，false--否</returns>
        public bool IsClickUI()
        {
            // True only in the frame the left mouse button is released while the pointer is over a
            // UI element.
            if (Input.GetMouseButtonUp(0) && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return true;
            }
            return false;
        }

    }
}
