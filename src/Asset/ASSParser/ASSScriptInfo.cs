/*
 * Reads the script-info lines from the reader into a key/value dictionary, exposed through
 * ScriptInfos. Lines that start with ';' and lines without a colon are skipped, and a repeated key
 * keeps its last value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ASSParser
{

	class ASSScriptInfo
	{

		private List<string> scriptInfoString = new List<string>();
		private Dictionary<string, string> scriptInfos = new Dictionary<string, string>();

		public Dictionary<string, string> ScriptInfos
		{
			get { return scriptInfos; }
		}

		public ASSScriptInfo(ASSFileReader reader)
		{
			scriptInfoString = reader.GetScriptInfoSection();

			foreach (string info in scriptInfoString)
			{
				if (info.StartsWith(";"))
				{
					continue;
				}
				else if (info.Split(':').Length < 2)
				{
					continue;
				}
				else
				{
					string key = info.Split(':')[0];
					// The value is everything after the first colon, so later colons stay in it:
					// "Title: a:b" gives key "Title" and value "a:b" once both sides are trimmed.
					string val = info.Substring(info.IndexOf(':') + 1);
					key = key.Trim();
					val = val.Trim();
					if (scriptInfos.ContainsKey(key))
					{
						scriptInfos[key] = val;
					}
					else
					{
						scriptInfos.Add(key, val);
					}
				}								
			}
		}
	}
}
