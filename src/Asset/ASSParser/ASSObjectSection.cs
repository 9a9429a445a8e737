using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
namespace ASSParser
{
    /// <summary>
    /// This class will generate an ASSObject from the given Event or Style section.
    /// </summary>
    internal class ASSObjectSection
    {
        /// <summary>
        /// List of objects(lines) in the section.
        /// </summary>
        private List<string> objectLines;
        /// <summary>
        /// Format of the contents.
        /// </summary>
        private ASSObjectFormat format;

        /// <summary>
        /// List of ASS (objects) in the section.
        /// </summary>
        private List<ASSObject> assObjects;

        /// <summary>
        /// Creates an instance of ASSObjectSection base class.
        /// Also does some processing.
        /// </summary>
        /// <param name="linesOfSection">List of lines of the section.</param>
        /// <param name="objectLineStart">Prefix of each line of the section. Ex, Dialogue, Style, etc.</param>
        public ASSObjectSection(List<string> linesOfSection, string objectLineStart)
        {
            this.objectLines = linesOfSection;
            this.ParseObjectSectionLines(objectLineStart);
        }

        /// <summary>
        /// Parses the given list of lines into an object format.
        /// </summary>
        /// <param name="objectLineStart">The prefix to be added to each line.</param>
        private void ParseObjectSectionLines(string objectLineStart)
        {
            assObjects = new List<ASSObject>();

            foreach (string line in objectLines)
            {
                string tempLine = line.Trim();
                if (String.Compare(tempLine, String.Empty) == 0) { continue; } // skip empty lines.

                // A later Format line replaces the earlier one for every line after it.
                if (tempLine.StartsWith("Format:", StringComparison.OrdinalIgnoreCase))
                {
                    // Spaces are removed so names like "Layer, Start" become "Layer" and "Start",
                    // matching the keys ASSEvents looks up.
                    format = new ASSObjectFormat(tempLine.Replace(" ", String.Empty));
                    continue;
                }

                // With a prefix given, lines not starting with it are ignored.
                if (objectLineStart != null && !tempLine.StartsWith(objectLineStart, StringComparison.OrdinalIgnoreCase)) //平常 null
                { continue; }

                // An object line that comes before any Format line throws.
                if (format == null)
                {
                    throw new Exception("No format initialized.");
                }

                ASSObject obj = new ASSObject();

                //平常   Starter =>Dialogue
                if (objectLineStart != null)
                {
                    obj.Starter = objectLineStart;
                }
                else
                {
                    // Starter keeps the colon. If the line has no colon, Starter is empty and the
                    // whole line is split as parameters.
                    obj.Starter = tempLine.Substring(0, tempLine.IndexOf(":") + 1);
                }
                tempLine = tempLine.Substring(obj.Starter.Length);
                tempLine = tempLine.Trim();

                string[] parameters = tempLine.Split(new char[] { ',' });

                //平常 parameters:10 format: 9
                if (parameters.Length > format.Count)
                {
                    StringBuilder restValue = new StringBuilder();
                    for (int paranIdx = format.Count - 1; paranIdx < parameters.Length; paranIdx++)
                    {
                        restValue.Append(paranIdx < format.Count ? parameters[paranIdx] : "," + parameters[paranIdx]);
                    }

                    parameters[format.Count - 1] = restValue.ToString();
                }

                // A line with fewer pieces than Count throws IndexOutOfRangeException.
                for (int i = 0; i < format.Count; i++)
                {
                    obj.AddParameter(format.GetParameterName(i), parameters[i]);
                }

                assObjects.Add(obj);
            }

        }

        /// <summary>
        /// Gets the list of ASSObjects in this section.
        /// </summary>
        public List<ASSObject> AssObjects
        {
            get { return assObjects; }
        }
    }
}
