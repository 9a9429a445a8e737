using System;
using System.Collections.Generic;

namespace ASSParser
{
    /// <summary>
    /// Represents a "Format" line in the ".ass" file.
    /// </summary>
    internal class ASSObjectFormat
    {
        /// <summary>
        /// The count of formats.
        /// </summary>
        private int count;
        /// <summary>
        /// List of parameters in the format.
        /// </summary>
        private Dictionary<int, string> paramList = new Dictionary<int, string>();

        /// <summary>
        /// Creates an instance of ASSObjectFormat.
        /// Does some processing on processing on the string.
        /// </summary>
        /// <param name="formatLine">The Format line in this section.</param>
        public ASSObjectFormat(string formatLine)
        {
            if (formatLine.StartsWith("Format:", StringComparison.OrdinalIgnoreCase))
            {
                formatLine = formatLine.Replace("Format:", String.Empty);
                formatLine = formatLine.Trim();

                // Field names are keyed by position, so ids run from 0 to Count-1 in column order.
                // For example "Layer,Start,End" gives 0:Layer, 1:Start, 2:End and Count 3.
                string[] paramArr = formatLine.Split(new char[] { ',' });

                for (int paramID = 0; paramID < paramArr.Length; paramID++)
                {
                    paramList.Add(paramID, paramArr[paramID]);
                    count++;
                }
            }
            else
            {
                throw new ArgumentException("Given line is not a format");
            }
        }

        /// <summary>
        /// Gets the parameter name for the given id.
        /// </summary>
        /// <param name="id">The parameter id.</param>
        /// <returns>The name of the parameter.</returns>
        public string GetParameterName(int id)
        {
            // Any id outside 0..Count-1 throws.
            if (paramList.ContainsKey(id))
            {
                return paramList[id];
            }

            throw new ArgumentOutOfRangeException("Given parameter id out of range");
        }

        /// <summary>
        /// Gets the count of the parameters in this object.
        /// </summary>
        public int Count
        {
            get { return this.count; }
        }
    }
}
