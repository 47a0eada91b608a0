/*
 * Converts between JSON text and dictionaries: GetPendingChunks deserializes an array of objects
 * with one shared static serializer, the MakeJSONString overloads join flat key/value pairs by
 * string concatenation, and ReadJSONDict scans a flat object for delimiters and keeps each value
 * as raw text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using System.Windows;

namespace Utils
{
	public class Json
	{
		/// <summary>
		/// Simple dictionary format maps each JSON object's properties straight to dictionary keys.
		/// </summary>
		public static DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<Dictionary<string, object>>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

		public static List<Dictionary<string, object>> GetPendingChunks(string str)
		{
			// ASCII encoding turns any non-ASCII character into '?' before parsing.
			MemoryStream source = new MemoryStream(Encoding.ASCII.GetBytes(str));
			return (serializer.ReadObject(source) as
				List<Dictionary<string, object>>);
		}

		public static string MakeJSONString(Dictionary<string, object> dict)
		{
			string result = "{";
			foreach (string k in dict.Keys)
				result += "\"" + k + "\":" + dict[k].ToString() + ",";
			if (result.Length > 1)
				result = result.Substring(0, result.Length - 1);
			return result + "}";
		}
		
		public static string MakeJSONString(Dictionary<string, string> dict)
		{
			string result = "{";
			foreach (string k in dict.Keys)
				result += "\"" + k + "\":" + dict[k] + ",";
			if (result.Length > 1)
				result = result.Substring(0, result.Length - 1);
			return result + "}";
		}

		//This parse function is kind of crude and might not work for nested dictionaries or lists or anything crazy
		public static Dictionary<string, string> ReadJSONDict(string str)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			try {
				int index = str.IndexOf('{') + 1;
				str = str.Substring(index);
				char[] trimChars1 = { ':', ',', '\"' };
				char[] trimChars2 = { ':', ',' };
				while (str.Length > 1) {
					index = str.IndexOf(':');
					string key = str.Substring(0, index).Trim(trimChars1);
					str = str.Substring(index).Trim(trimChars2);
					if (str[0] == '{')
						index = str.IndexOf('}') + 1;
					else if (str[0] == '[')
						index = str.IndexOf(']') + 1;
					else if (str[0] == '\"')
						index = str.IndexOf('\"', 1) + 1;
					else
						index = str.IndexOf(',', 1);
					// A final unquoted value has no comma after it, so it ends at the closing
					// brace: for {"a":1}, str is "1}" and val becomes "1".
					if (index < 0)
						index = str.IndexOf('}', 1);
					string val = str.Substring(0, index).Trim(trimChars2);
					str = str.Substring(index).Trim(trimChars2);
					result[key] = val;
				}
			}
			catch (Exception e) {
				// On a parse error it logs and returns the pairs read so far.
				Logger.Log("Error parsing JSON dict:\n" + e.ToString());
			}
			return result;
		}
	}
}
