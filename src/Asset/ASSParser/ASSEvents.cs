using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ASSParser
{
    /// <summary>
    /// Represents the [Events] section in an ".ass" file.
    /// </summary>
    internal class ASSEvents
    {
        /// <summary>
        /// An inital base class created for easy processing of the [Events] section.
        /// </summary>
        private ASSObjectSection objSection;

        /// <summary>
        /// All the objects in that the [Events] section.
        /// </summary>
        private List<ASSObject> events;

        /// <summary>
        /// Gets all the objects in that the [Events] section.
        /// </summary>
        public List<ASSObject> Events
        {
            get { return events; }
        }

        /// <summary>
        /// Represents a single dialog ebjects in the [Events] section.
        /// </summary>
        public struct ASSDialogue
        {
            /// <summary>
            /// Z layer of the line.
            /// </summary>
            public string layer;
            /// <summary>
            /// When (in relation to the start the ASS Script) the line should be displayed.
            /// </summary>
            public float startTime;
            /// <summary>
            /// When (in relation to the start the ASS Script) the line should go away.
            /// </summary>
            public float endTime;
            /// <summary>
            /// Style of the line. Grabbed from the [v4+ Styles] section.
            /// </summary>
            public string style;
            /// <summary>
            /// Name of the character.
            /// </summary>
            public string name;
            /// <summary>
            /// Margin on left side of the dialogue line.
            /// </summary>
            public string marginL;
            /// <summary>
            /// Margin on right side of the dialogue line.
            /// </summary>
            public string marginR;
            /// <summary>
            /// Margin on top of the dialogue.
            /// </summary>
            public string marginV;
            /// <summary>
            /// Things like Karaoke.
            /// </summary>
            public string effect;

            /// <summary>
            /// Chinese line should be displayed.
            /// </summary>
            public string chineseText;
            /// <summary>
            /// Second line which might be needed to display.
            /// </summary>
            public string otherLanguageText;
            /// <summary>
            /// A few more texts which might have directon on how to render text.
            /// </summary>
            public string textStyle;
        }

        private Dictionary<int, ASSDialogue> assDialogueDict = new Dictionary<int, ASSDialogue>();
        private List<ASSDialogue> assDialogueList = new List<ASSDialogue>();

        private List<MyCaption> srtArray = new List<MyCaption>();
        /// <summary>
        /// Creates an instance of ASSEvents.
        /// Initializes stuff.
        /// </summary>
        /// <param name="reader">The reader of the .ass file.</param>
        public ASSEvents(ASSFileReader reader)
        {
            // A null prefix makes every line that is not blank and not a Format line an event
            // object (Dialogue, Comment and the like), with Starter taken from the text up to the
            // first colon.
            objSection = new ASSObjectSection(reader.GetEventSection(), null);
            events = new List<ASSObject>();

            foreach (ASSObject item in objSection.AssObjects)
            {
                events.Add(item);
            }
        }

        /// <summary>
        /// Builds the dialogue list from layer-0 events, in file order. The cached list is reused
        /// only when its size equals the event count. If any event was skipped, the counts differ
        /// and the list is rebuilt on every call.
        /// </summary>
        public List<ASSDialogue> AssDialogueList()
        {
            if (assDialogueList.Count == events.Count)
            {
                return assDialogueList;
            }
            assDialogueList = new List<ASSDialogue>();
            if (events.Count == 0)
            {
                return assDialogueList;
            }
            foreach (ASSObject item in events)
            {
                // Keys are the enum member names, so the Format line's field names must match them
                // exactly once spaces are removed. A missing field throws KeyNotFoundException,
                // and a non-numeric Layer throws FormatException.
                int layer = int.Parse(item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Layer)]);
                // Only layer 0 is kept. Lines on any other layer are dropped.
                if (layer != 0)
                {
                    //有一些是注释
                    continue;
                }
                string mSrtStartTime = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Start)];
                string mSrtEndTime = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.End)];

                float mStartTime = this.getTime(mSrtStartTime);
                float mEndTime = this.getTime(mSrtEndTime);

                string dialogueText = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Text)];

                string mChiText = string.Empty;
                string mCanText = string.Empty;
                string mTextStyle = string.Empty;

                // The whole Text field, including any {...} override tags, is stored here.
                // otherLanguageText and textStyle always stay empty.
                mChiText = dialogueText;

                ASSDialogue mASSDialogue = new ASSDialogue();
                mASSDialogue.chineseText = mChiText;

                mASSDialogue.otherLanguageText = mCanText;
                mASSDialogue.textStyle = mTextStyle;

                mASSDialogue.effect = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Effect)];
                mASSDialogue.endTime = mEndTime;
                mASSDialogue.layer = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Layer)];
                mASSDialogue.marginL = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.MarginL)];
                mASSDialogue.marginR = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.MarginR)];
                mASSDialogue.marginV = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.MarginV)];
                mASSDialogue.name = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Name)];
                mASSDialogue.startTime = mStartTime;
                mASSDialogue.style = item.Parameters[Enum.GetName(typeof(ASSEventsParam), ASSEventsParam.Style)];

                assDialogueList.Add(mASSDialogue);
            }
            return assDialogueList;
        }

        /// <summary>
        /// Converts the dialogues into MyCaption entries, in the same order. The result is cached
        /// and returned as is while its size matches the dialogue list.
        /// </summary>
        public List<MyCaption> getCaptionList()
        {
            if (assDialogueList.Count == 0)
            {
                AssDialogueList();
            }

            if (srtArray.Count == assDialogueList.Count)
            {
                return srtArray;
            }

            for (int i = 0; i < assDialogueList.Count; i++)
            {
                string mText= assDialogueList[i].chineseText;
                // Caption length in seconds, e.g. start 139.73 and end 142.5 give 2.77.
                float time = assDialogueList[i].endTime - assDialogueList[i].startTime;
                float time_progress = assDialogueList[i].startTime;
                srtArray.Add(MyCaption.CreateInstance(mText,time,time_progress));
            }
            return srtArray;
        }

        /// <summary>
        /// Converts "h:mm:ss.cc" to seconds, e.g. "0:02:19.73" = 0*3600 + 2*60 + 19.73 = 139.73.
        /// Invariant culture keeps '.' as the decimal point on every locale. Fewer than three
        /// colon-separated parts throws IndexOutOfRangeException.
        /// </summary>
        private float getTime(string _time)
        {
            float resulte = 0f;
            //0:02:19.73
            string[] timeData = _time.Split(new char[1] { ':' });
            
            resulte = float.Parse(timeData[0], CultureInfo.InvariantCulture) * 3600
            + float.Parse(timeData[1], CultureInfo.InvariantCulture) * 60
            + float.Parse(timeData[2], CultureInfo.InvariantCulture);

            return resulte;
        }
    }
}
