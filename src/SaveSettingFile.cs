/*
 * Values are read from the file once, when the object is built, and then change only in memory
 * until Flush or ResetSave rewrites the file. Each Load returns its default when the key is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Key/value save kept in memory and written on Flush to a file under persistentDataPath, one
/// key=value a line, numbers in the invariant culture.
/// </summary>
public class SaveSettingFile
{
	private string path;
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public SaveSettingFile(string fileName)
	{
		path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path))
		{
			foreach (string line in File.ReadAllLines(path))
			{
				int i = line.IndexOf('=');
				// Splits at the first '=', so a value may itself contain '='. A later line with
				// the same key overwrites the earlier one.
				values[line.Substring(0, i)] = line.Substring(i + 1);
			}
		}
	}

	public void Save(string key, int value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public void Save(string key, float value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public void Save(string key, string value)
	{
		values[key] = value;
	}

	public int Load(string key, int defaultValue)
	{
		string s;
		return values.TryGetValue(key, out s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
	}

	public float Load(string key, float defaultValue)
	{
		string s;
		// Parses in the invariant culture, as Save wrote it, so a value such as 1.5 reads back the
		// same under any device locale.
		return values.TryGetValue(key, out s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
	}

	public string Load(string key, string defaultValue)
	{
		string s;
		return values.TryGetValue(key, out s) ? s : defaultValue;
	}

	public void Flush()
	{
		List<string> lines = new List<string>();
		foreach (var pair in values)
		{
			lines.Add(pair.Key + "=" + pair.Value);
		}
		// Rewrites the whole file from the dictionary, in the dictionary's enumeration order.
		File.WriteAllLines(path, lines);
	}

	public void ResetSave()
	{
		values.Clear();
		// The dictionary is cleared first, so Flush leaves an empty file in place rather than
		// deleting it.
		Flush();
	}
}
