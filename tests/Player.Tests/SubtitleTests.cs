/*
 * Tests the subtitle readers against files written to a fresh temporary folder, which Dispose
 * deletes with everything in it. SRTReader is checked for start times, durations and multi-line
 * text. The ASS types are checked for layer filtering, time parsing under a comma-decimal culture,
 * and style and script-info sections. CaptionController is checked for finding the caption file
 * beside a video and for the text it shows at a given time, and the last tests check the argument
 * errors of ASSObject, ASSEvents and ASSObjectFormat.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ASSParser;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Player.Tests
{
    public class SubtitleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and files
        /// never clash.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public SubtitleTests() { Directory.CreateDirectory(dir); }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Shared header with one comment line in Script Info, one style, and an [Events] header to
        /// which each test appends its own Format and Dialogue lines.
        /// </summary>
        const string Ass = "[Script Info]\nTitle: clip\n; comment: skipped\n\n[v4+ Styles]\n"
            + "Format: Name, Fontname, Fontsize\nStyle: Default,Microsoft YaHei,20\n\n[Events]\n";
        const string Format = "Format: Layer, Start, End, Style, Name, MarginL, MarginR, MarginV, Effect, Text\n";

        [Fact]
        public void SrtReaderReadsTimesAndTextOverSeveralLines()
        {
            SRTReader reader = new SRTReader();
            // The second cue has one-digit fractions: 01:02:03,4 must read as 3723.4 s, so the
            // digit counts as tenths.
            Assert.True(reader.Load(Write("a.srt", "1\n00:00:01,500 --> 00:00:03,250\n第一行\nsecond line\n\n2\n01:02:03,4 --> 01:02:04,0\nlast\n\n")));

            List<MyCaption> list = reader.getSRTList();
            Assert.Equal(2, list.Count);
            Assert.Equal(1.5f, list[0].time_Start, 3);
            Assert.Equal(new[] { "第一行\nsecond line", "last" }, reader.getTexts());
            Assert.Equal(3723.4f, list[1].time_Start, 2);
            List<float> times = reader.getTimes();
            // getTimes gives durations: 3.25 - 1.5 = 1.75 and 3724.0 - 3723.4 = 0.6.
            Assert.Equal(1.75f, times[0], 3);
            Assert.Equal(0.6f, times[1], 2);
        }

        [Fact]
        public void SrtLoadOfAnUnreadablePathReturnsFalse()
        {
            // A path inside a folder that does not exist must make Load return false rather than
            // throw.
            Assert.False(new SRTReader().Load(Path.Combine(dir, "missing", "a.srt")));
        }

        [Fact]
        public void AssKeepsLayerZeroDialogueWithTheWholeTextAndItsSections()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German culture uses a comma as decimal separator, so times such as 1.50 parse right
            // only if the reader does not depend on the current culture; the culture is restored
            // in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            ASSFileReader reader = new ASSFileReader(Write("a.ass", Ass + Format
                + "Dialogue: 0,0:00:01.50,0:00:03.00,Default,,0,0,0,,{\\fs21\\pos(961,100)}One, two, three\n"
                + "Dialogue: 1,0:00:00.00,0:00:09.00,Default,,0,0,0,,a note\n"
                + "Dialogue: 0,1:02:03.25,1:02:04.00,Default,,0,0,0,,last\n"));

            ASSEvents events = new ASSEvents(reader);
            List<ASSEvents.ASSDialogue> dialogue;
            try { dialogue = events.AssDialogueList(); }
            finally { CultureInfo.CurrentCulture = culture; }
            // Only layer-0 lines are kept, so the layer-1 note is dropped.
            Assert.Equal(2, dialogue.Count);
            Assert.Equal(1.5f, dialogue[0].startTime, 3);
            Assert.Equal(3f, dialogue[0].endTime, 3);
            Assert.Equal(3723.25f, dialogue[1].startTime, 2);
            // The text field keeps its commas and its {...} override tags.
            Assert.Equal("{\\fs21\\pos(961,100)}One, two, three", dialogue[0].chineseText);

            List<MyCaption> captions = events.getCaptionList();
            Assert.Equal(1.5f, captions[0].time, 3);
            Assert.Equal("last", captions[1].text);

            Assert.Equal("Microsoft YaHei", new ASSStyleInfo(reader).Styles[0].GetParameterValue("Fontname"));
            Dictionary<string, string> info = new ASSScriptInfo(reader).ScriptInfos;
            Assert.Equal("clip", info["Title"]);
            // Lines starting with ';' must not be stored as entries.
            Assert.False(info.ContainsKey("; comment"));
        }

        [Fact]
        public void CaptionControllerShowsTheAssCaptionAtItsTimeWithoutStyleTags()
        {
            // InitCaption finds v.1.ass from the video path v.1.avi, keeping the inner dot.
            string video = Write("v.1.avi", "");
            Write("v.1.ass", Ass + Format + "Dialogue: 0,0:00:01.00,0:00:02.00,Default,,0,0,0,,{\\fs21\\c&H0000DC&}字幕\n"
                + "Dialogue: 0,0:00:02.00,0:00:03.00,Default,,0,0,0,,next\n");
            GameObject go = new GameObject("Caption");
            new GameObject("CaptionText", typeof(Text)).transform.SetParent(go.transform, false);
            CaptionController captions = go.AddComponent<CaptionController>();
            try
            {
                Assert.True(captions.InitCaption(video));
                // At 1.5 s the first cue shows with its {...} style tags removed; at 2.5 s the
                // second cue shows.
                captions.ChangeCaptionText(1.5f);
                Assert.Equal("字幕", go.transform.Find("CaptionText").GetComponent<Text>().text);
                captions.ChangeCaptionText(2.5f);
                Assert.Equal("next", go.transform.Find("CaptionText").GetComponent<Text>().text);
                Assert.False(captions.InitCaption(Write("none.avi", "")));

                // an .srt that cannot be read, or holds no caption, gives no captions
                Write("empty.srt", "\n");
                Assert.False(captions.InitCaption(Write("empty.avi", "")));
                // FileShare.None keeps the .srt locked while InitCaption runs, so reading fails
                // and it must return false.
                using (new FileStream(Write("locked.srt", "1\n00:00:01,000 --> 00:00:02,000\nx\n"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.False(captions.InitCaption(Write("locked.avi", "")));
            }
            finally
            {
                UnityEngine.Object.Destroy(go);
            }
        }

        [Fact]
        public void AssObjectParameters()
        {
            ASSObject obj = new ASSObject();
            obj.AddParameter("Name", "Default");
            Assert.True(obj.ParameterExists("Name"));
            Assert.Equal("Default", obj.GetParameterValue("Name"));
            // Duplicate and empty names throw ArgumentException; a second remove returns false,
            // and reading a removed name throws.
            Assert.Throws<ArgumentException>(() => obj.AddParameter("Name", "again"));
            Assert.Throws<ArgumentException>(() => obj.AddParameter("", "x"));
            Assert.True(obj.TryRemoveParameter("Name"));
            Assert.False(obj.TryRemoveParameter("Name"));
            Assert.Throws<ArgumentException>(() => obj.GetParameterValue("Name"));
        }

        [Theory]
        [InlineData("Dialogue: 0,0:00:01.00,0:00:02.00,Default,,0,0,0,,no format\n", typeof(Exception))]
        [InlineData("Format: Layer,,Start\nDialogue: 0,1,2\n", typeof(ArgumentException))]
        [InlineData("Format: Layer, Layer\nDialogue: 0,1\n", typeof(ArgumentException))]
        public void AssEventsRejectABadFormat(string events, Type error)
        {
            ASSFileReader reader = new ASSFileReader(Write("bad.ass", Ass + events));
            // IsType checks the exact type, so a Dialogue with no Format line must throw a plain
            // Exception, while an empty or repeated Format name must throw ArgumentException.
            Assert.IsType(error, Record.Exception(() => new ASSEvents(reader)));
        }

        [Fact]
        public void AssFormatRejectsALineThatIsNotAFormat()
        {
            Assert.Throws<ArgumentException>(() => new ASSObjectFormat("Style: Default,Arial"));
            // Index 1 is past a format with a single name, so it throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ASSObjectFormat("Format: Name").GetParameterName(1));
        }

        public void Dispose() { Directory.Delete(dir, true); }
    }
}
