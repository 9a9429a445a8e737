/// <summary>
/// One caption: its text, start time and duration in seconds, filled in by SRTReader and ASSEvents;
/// CreateInstance builds and initializes one in a single call.
/// </summary>
public class MyCaption
{
    public string text;
    public float time;//持续时间
    public float time_Start;//字幕开始时间
	
    public MyCaption()
    {
    }

    public void Init(string _text, float _time, float _diffTime_progress)
    {
        text = _text;
        time = _time;
        time_Start = _diffTime_progress;
    }

    public static MyCaption CreateInstance(string _text, float _time, float _time_progress)
    {
        MyCaption mMyCaption = new MyCaption();
        mMyCaption.Init(_text, _time, _time_progress);
        return mMyCaption;
    }
}
