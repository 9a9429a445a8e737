/*
 * Parses an SRT file into MyCaption entries with a three-state machine: a number line, then a
 * "start --> end" timing line, then text lines until a blank line. Times become seconds, and each
 * duration is end minus start. Load appends to srtArray; getSRTList returns that same list, while
 * getTexts and getTimes copy its texts and durations in the same order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class SRTReader
{
    public enum readState
    {
        srtNumber,
        time,
        text
    };

    /// <summary>
    /// Load appends to this list and never clears it, so loading twice puts both files' entries in
    /// it.
    /// </summary>
    List<MyCaption> srtArray = new List<MyCaption>();

    public SRTReader()
    {
    }

    /// <summary>
    /// "00:02:19,735" gives 0*3600 + 2*60 + 19 + 735/10^3 = 139.735; the divisor uses the digit
    /// count, so ",5" and ",500" both add 0.5.
    /// </summary>
    private float getTime(string _time)
    {
        float resulte = 0f;
        //00:02:19,735
        string[] _strArray = _time.Split(new char[1] { ',' });

        string[] timeData = _strArray[0].Split(new char[1] { ':' });

        resulte = float.Parse(timeData[0]) * 3600
                + float.Parse(timeData[1]) * 60
                + float.Parse(timeData[2])
                + float.Parse(_strArray[1]) / Mathf.Pow(10, _strArray[1].Trim().Length);

        return resulte;
    }

    public bool Load(string path)
    {
        try
        {
            string line;
            StreamReader theReader = new StreamReader(path, Encoding.UTF8);
            using (theReader)
            {
                // The number line is not checked; any line in this state just moves the machine on
                // to the timing state.
                readState readFlag = readState.srtNumber;

                string text = string.Empty;//文本

                float duration = 0;//持续时间
                float time_progress = 0;//开始时间

                do
                {
                    line = theReader.ReadLine();
                    if (line != null)
                    {
                        line = line.Trim();

                        switch (readFlag)
                        {
                            case readState.srtNumber:
                                readFlag = readState.time;
                                break;
                            case readState.time:

                                string[] _strArray = line.Split(new string[] { "-->" }, StringSplitOptions.None);

                                // A line without "-->" leaves the state unchanged, so stray lines
                                // before the timing line are skipped.
                                if (_strArray.Length > 1)
                                {
                                    time_progress = getTime(_strArray[0]);
                                    duration = getTime(_strArray[1]) - getTime(_strArray[0]);

                                    readFlag = readState.text;
                                }
							
                                break;
                            case readState.text:
                                // A blank line closes the entry; later non-blank lines are joined
                                // to the first with "\n".
                                if (line.Equals(string.Empty))
                                {
                                    readFlag = readState.srtNumber;

                                    srtArray.Add(MyCaption.CreateInstance(text, duration, time_progress));

                                    text = string.Empty;
                                }
                                else if (text.Equals(string.Empty))
                                    text = line;
                                else//中英文混杂的处理
                                    text += "\n" + line;
                                break;

                        }

                    }
                } while (line != null);

                // Adds the final entry when the file ends without a trailing blank line.
                if (readFlag == readState.text)
                    srtArray.Add(MyCaption.CreateInstance(text, duration, time_progress));

                theReader.Close();

                return true;
            }
        }
        catch (IOException e)
        {
            Debug.LogError("Error : " + e.Data);
            return false;
        }
    }

    public List<MyCaption> getSRTList()
    {
        return srtArray;
    }

    public List<string> getTexts()
    {
        List<string> strs = new List<string>();

        foreach (MyCaption item in srtArray)
        {
            strs.Add(item.text);
        }

        return strs;
    }

    public List<float> getTimes()
    {
        List<float> strs = new List<float>();

        foreach (MyCaption item in srtArray)
        {
            strs.Add(item.time);
        }

        return strs;
    }

}
