/*
 * Finds a subtitle file next to a media file, trying ".srt" first and then ".ass", loads it into a
 * list of MyCaption entries, and shows the entry matching a playback time in a child UI Text.
 * InitCaption must run before Update or ChangeCaptionText do anything useful: it finds the
 * "CaptionText" child and sets mHasCaption. Each frame, Update keeps the text a fixed distance in
 * front of the main camera and turned to face along its view. ChangeCaptionText picks an index by
 * checking the current and next entries first, then scanning the whole list.
 */
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;
using ASSParser;
using System.IO;

//需求}判断视频播放时间->显示字幕位置
public class CaptionController : MonoBehaviour
{

    private Text mCaptionText;
    /// <summary>
    /// Gates Update; it stays false until InitCaption finds a caption file that yields a list.
    /// </summary>
    private bool mHasCaption = false;

    public List<MyCaption> activeSRTList;//解析后的字幕数据

    /// <summary>
    /// Index of the caption last shown; ChangeCaptionText tries it and the one after it before
    /// falling back to a scan.
    /// </summary>
    int mCurrentIdx = 0;//当前
    /// <summary>
    /// End of the last caption in seconds (its start plus its duration); target times are clamped
    /// to this.
    /// </summary>
    float mDurationTime = 0;
    /// <summary>
    /// Added to every target time; ClearData resets it to zero.
    /// </summary>
    float mOffSet = 0;

    Coroutine updateCoroutine;//进度时间轴

    /// <summary>
    /// Assigned in Awake, so Instance returns the most recently awakened controller.
    /// </summary>
    static CaptionController mInstance;

    float mCurVedioPos = 0;
    bool mVedioEnd = false;

    Camera mMainCamera;

    /// <summary>
    /// A negative value means the camera-to-text distance is not measured yet; Update measures it
    /// once, on the first frame where Camera.main exists, and reuses it afterwards.
    /// </summary>
    float distance = -1;

    void Awake()
    {
        mInstance = this;
    }
	
    // Use this for initialization
    void Start()
    {
    }

    public static CaptionController Instance
    {
        get { return mInstance; }
    }

    public bool InitCaption(string mediaPath)
    {
        // Needs a child named "CaptionText" that has a Text component.
        mCaptionText = transform.Find("CaptionText").GetComponent<Text>();
        mCaptionText.text = string.Empty;

        mHasCaption = LoadCaptionFile(mediaPath);
        return mHasCaption;
    }

	
    // Update is called once per frame
    void Update()
    {
        if (!mHasCaption)
            return;

        if (distance < 0)
        {

            mMainCamera = Camera.main;
            if (Camera.main == null)
                return;

            distance = Vector3.Distance(Camera.main.transform.position, mCaptionText.transform.position);

            Debug.LogWarning("distance : ** : " + distance);

        }

        // Puts the text distance units along the camera's forward axis and 2 units down along its
        // up axis, so it follows the camera's position and rotation.
        Vector3 pos = mMainCamera.transform.position + mMainCamera.transform.forward * distance - mMainCamera.transform.up * 2;
        mCaptionText.transform.position = pos;
        Vector3 direction = mCaptionText.transform.position - mMainCamera.transform.position;
        // LookRotation of the camera-to-text vector points the text's forward axis away from the
        // camera, the same way the camera looks.
        mCaptionText.transform.rotation = Quaternion.LookRotation(direction);
    }

    private bool LoadCaptionFile(string mediaPath)
    {
        // Passing null strips the extension, so "movies/a.mp4" becomes "movies/a" and the lookups
        // are "movies/a.srt" and then "movies/a.ass".
        string videoName = Path.ChangeExtension(mediaPath, null);
        string captionPath = videoName + ".srt";

        if (File.Exists(captionPath))
        {
            ReadCaptionFile(captionPath);
            // activeSRTList stays null when the SRT load fails or finds no entries, so this
            // returns false in those cases.
            return activeSRTList != null;
        }

        captionPath = videoName + ".ass";

        if (File.Exists(captionPath))
        {
            ReadCaptionFile(captionPath);
            return activeSRTList != null;
        }

        return false;

    }

    private void ReadCaptionFile(string captionFile)
    {
        // Resets the index, offset, duration and list first, so a load that yields nothing leaves
        // activeSRTList null.
        ClearData();
        if (captionFile.EndsWith(".srt"))
        {
            Debug.LogWarning("load ------------> srt <------------caption file !!");
            SRTReader mReader = new SRTReader();
            if (mReader.Load(captionFile) && mReader.getSRTList().Count > 0)
            {
                activeSRTList = mReader.getSRTList();
                // The duration ends where the last caption ends, e.g. a start of 120.5 plus 3.2
                // gives 123.7.
                mDurationTime = activeSRTList[activeSRTList.Count - 1].time_Start + activeSRTList[activeSRTList.Count - 1].time;
            }
        }
        else if (captionFile.EndsWith(".ass"))
        {
            Debug.LogWarning("load ------------> ASS <------------caption file !!");
            ASSFileReader mReadAssFile = new ASSFileReader(captionFile);
            ASSEvents mAssEvents = new ASSEvents(mReadAssFile);
            activeSRTList = mAssEvents.getCaptionList();
            mDurationTime = activeSRTList[activeSRTList.Count - 1].time_Start + activeSRTList[activeSRTList.Count - 1].time;
        }
        if (activeSRTList == null)
            return;
        Debug.LogWarning("Load SRT CaptionFile/Count：" + activeSRTList.Count + " starttime "
            + activeSRTList[0].time_Start + " time " + activeSRTList[0].time + " text " + activeSRTList[0].text);
    }

    /// <summary>
    /// Example with captions 0:[0,2), 1:[2,5), 2:[6,8) and mCurrentIdx 0: a target of 3 misses
    /// entry 0, falls inside entry 1, and shows index 1 without a scan.
    /// </summary>
    public void ChangeCaptionText(float mTargetTime)
    {
        int count = activeSRTList.Count;
        int lastIdx = mCurrentIdx;

        if (mOffSet != 0)
            mTargetTime += mOffSet;

        if (mTargetTime < 0)
            mTargetTime = 0;
        else if (mTargetTime > mDurationTime)
            mTargetTime = mDurationTime;

        // The fast path runs only while a next entry exists to compare against.
        if (mCurrentIdx < count - 1)
        {
            float curStartTime = activeSRTList[mCurrentIdx].time_Start;
            float curTime = activeSRTList[mCurrentIdx].time;

            float nextStartTime = activeSRTList[mCurrentIdx + 1].time_Start;
            float nextTime = activeSRTList[mCurrentIdx + 1].time;

            if (mTargetTime >= curStartTime && mTargetTime < (curStartTime + curTime))
            {
                ChangeText(mCurrentIdx);
                return;
            }
            else if (mTargetTime >= nextStartTime && mTargetTime < (nextStartTime + nextTime))
            {
                lastIdx++;
                ChangeText(lastIdx);
                return;
            }
        }

        // Shows the entry just before the first one starting at or after the target; with the list
        // above, 5.5 stops at i=2 (start 6) and shows 1, so a gap keeps the previous text.
        for (int i = 1; i < count; i++)
        {
            if (mTargetTime <= activeSRTList[i].time_Start)
            {
                lastIdx = i - 1;
                ChangeText(lastIdx);
                break;
            }
        }
        // Past the last start time, the last caption wins, even over what the scan chose.
        if (mTargetTime > activeSRTList[count - 1].time_Start)
            ChangeText(count - 1);

    }

    void ChangeText(int mTargetIdx)
    {
        mCurrentIdx = mTargetIdx;
        mCaptionText.text = CapitonFilter(activeSRTList[mCurrentIdx].text);
    }

    /// <summary>
    /// Keeps only the text after the last "}", so "{\an8}Hello" becomes "Hello"; a string with no
    /// "}" is returned as is.
    /// </summary>
    string CapitonFilter(string str)
    {
        if (str.Contains("}"))
        {
            str = str.Substring(str.LastIndexOf("}") + 1);
        }
        return str;
    }

    void ClearText()
    {
        mCaptionText.text = string.Empty;
    }

    void ClearData()
    {
        mOffSet = 0;
        mCurrentIdx = 0;
        mDurationTime = 0;
        activeSRTList = null;
    }
}
