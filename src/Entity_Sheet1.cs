using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The localization sheet: per row a key and its text in each language.
/// </summary>
public class Entity_Sheet1 : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}

	[Serializable]
	public class Param {
		public string KEY;
		public string Japanese;
		public string English;
		public string Chinese;
		public string Vietnamese;
	}
}
