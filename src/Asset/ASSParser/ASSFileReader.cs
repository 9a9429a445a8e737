using System;
using System.Collections.Generic;

using UnityEngine;
using System.IO;

namespace ASSParser
{
    /// <summary>
    /// Reads the ass file line by line.
    /// </summary>
    public class ASSFileReader
    {
        /// <summary>
        /// List of all the line in the ".ass" file.
        /// </summary>
        private List<string> assFileLines = new List<string>();

        /// <summary>
        /// Creates an instance of the ASSFileReader.
        /// Reads all the lines of the given file.
        /// </summary>
        public ASSFileReader(string assFilePath)
        {
            // The whole file is read into memory once. Open or read failures are rethrown
            // unchanged to the caller.
            try
            {
                FileStream fileStream = new FileStream(assFilePath, FileMode.Open, FileAccess.Read);

                StreamReader reader = new StreamReader(fileStream);

                while (!reader.EndOfStream)
                {
                    assFileLines.Add(reader.ReadLine());
                }
                reader.Close();
                fileStream.Close();

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// The Styles section runs up to the [Events] header.
        /// </summary>
        internal List<string> GetStyleInfoSection()
        {
            return GetSectionBetween("[v4+ Styles]", "[Events]");
        }

        /// <summary>
        /// Gets the [Events] section in the ".ass" file read.
        /// </summary>
        /// <returns>Returns all the lines after the line "[Events]"</returns>
        internal List<string> GetEventSection()
        {
            // With no exit line, the section runs to the end of the file.
            return GetSectionBetween("[Events]", null);
        }

        /// <summary>
        /// Gets all the lines between the line "[Script Info]" and "[v4+ Styles]".
        /// </summary>
        /// <returns>A list of lines that represents the [Script Info] section in an *.ass file.</returns>
        internal List<string> GetScriptInfoSection()
        {
            return GetSectionBetween("[Script Info]", "[v4+ Styles]");
        }

        /// <summary>
        /// Gets all the lines between the given 
        /// </summary>
        /// <param name="enteringLine">The line that would trigger gathering process.</param>
        /// <param name="exitingLine">The line that would stop the gathering process.</param>
        /// <param name="withEnteringLine">Should we include the entering line. Default = false.</param>
        /// <param name="withExitingLine">Should we inclue the exiting line. Default = false</param>
        /// <returns>A list of lines gathered.</returns>
        private List<string> GetSectionBetween(string enteringLine, string exitingLine, bool withEnteringLine = false, bool withExitingLine = false)
        {
            if (enteringLine == null)
            {
                throw new ArgumentException("enteringLine can not be null.");
            }

            List<string> sectionLines = new List<string>();

            bool sectionFound = false;

            foreach (string line in assFileLines)
            {
                // Headers match the whole line, ignoring case. A header with leading or trailing
                // spaces does not match.
                if (String.Compare(line, enteringLine, true) == 0)
                {
                    sectionFound = true;
                    if (withEnteringLine)
                    {
                        // Adds the argument text, not the file's own casing of the header.
                        sectionLines.Add(enteringLine);
                    }
                    continue;
                }
                // The exit line ends the scan even before the entering line is seen. If the exit
                // header comes first, the result is empty.
                if (exitingLine != null && String.Compare(line, exitingLine, true) == 0)
                {
                    if (withExitingLine)
                    {
                        sectionLines.Add(exitingLine);
                    }
                    break;
                }

                if (sectionFound == true)
                {
                    sectionLines.Add(line);
                }
            }

            return sectionLines;
        }
    }
}
