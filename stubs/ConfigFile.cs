// Stand-in for ValreNex.FunctionalServices.Configuration's ConfigFile: reads a Key=Value file.
using System;
using System.Collections;
using System.IO;

namespace ValreNex.FunctionalServices.Configuration
{
	///<summary>A file of Key=Value lines.</summary>
	public class ConfigFile
	{
		private Hashtable _Values = new Hashtable();

		///<summary>Reads the file's Key=Value lines; a line without '=' is skipped.</summary>
		///<param name="FilePath">The config file.</param>
		public ConfigFile(string FilePath)
		{
			foreach (string sLine in File.ReadAllLines(FilePath))
			{
				int iEquals = sLine.IndexOf('=');
				if (iEquals < 0)
					continue;
				_Values[sLine.Substring(0, iEquals).Trim()] = sLine.Substring(iEquals + 1).Trim();
			}
		}

		///<summary>The value of a key, or null where the file lacks it.</summary>
		public string GetValue(string Key)
		{
			return (string) _Values[Key];
		}
	}
}
