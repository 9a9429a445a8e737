using System;
using System.Collections.Generic;
using System.Linq;

namespace ASSParser
{
    /// <summary>
    /// Represents an object in an [Event] or [Style] section.
    /// </summary>
    internal class ASSObject
    {
        /// <summary>
        /// Creates an instance of ASSObject.
        /// </summary>
        public ASSObject() { }

        /// <summary>
        /// Dictionary of all the parameter of this object.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
        /// <summary>
        /// The prefix that starts an object line. Ex., Dialogue, Style
        /// </summary>
        public string Starter { get; set; }

        /// <summary>
        /// Adds a parameter to this object
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <param name="parameterValue">Value of the parameter.</param>
        public void AddParameter(string parameterName, string parameterValue)
        {
            // Parameters stays null until the first AddParameter. Until then, TryRemoveParameter,
            // ParameterExists and GetParameterValue throw NullReferenceException.
            if (Parameters == null)
            {
                Parameters = new Dictionary<string, string>();
            }

            // An empty name is rejected here. A null name passes this check and is rejected by
            // Dictionary.Add instead.
            if (String.Compare(parameterName, String.Empty) == 0)
            {
                throw new ArgumentException("ParameterName can not be empty");
            }

            // Duplicate names throw, so a Format line that repeats a field name makes every object
            // line in the section fail.
            if (Parameters.ContainsKey(parameterName))
            {
                Console.WriteLine(" parameterName : ** : " + parameterName);
                throw new ArgumentException("Parameter with same name already exists");
            }

            Parameters.Add(parameterName, parameterValue);
        }

        /// <summary>
        /// Tries to remove the given parameter from this object.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>True if the parameter has been removed, False otherwise.</returns>
        public bool TryRemoveParameter(string parameterName)
        {
            if (Parameters.ContainsKey(parameterName))
            {
                Parameters.Remove(parameterName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the bool value of the parameter egsit or not
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>True if the parameter exists, False otherwise.</returns>
        public bool ParameterExists(string parameterName)
        {
            return Parameters.ContainsKey(parameterName);
        }

        /// <summary>
        /// Retuns the value of the given parameter.
        /// </summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>Value of the parameter.</returns>
        public string GetParameterValue(string parameterName)
        {
            if (Parameters.ContainsKey(parameterName))
            {
                return Parameters[parameterName];
            }
            // A missing name throws ArgumentException rather than KeyNotFoundException.
            throw new ArgumentException("Given parameter does not exists.");
        }
    }
}
