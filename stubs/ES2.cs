// Stand-in for Easy Save 2 (ES2): "file?tag=name" keeps one value a tag in a text file under
// Application.persistentDataPath; a path without a tag is a file of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
	static (string file, string tag) Parse (string path)
	{
		var parts = path.Split ("?tag=");
		return (Path.Combine (Application.persistentDataPath, parts [0]), parts.Length > 1 ? parts [1] : "");
	}

	static Dictionary<string, string> Read (string file) =>
		File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=', 2)).ToDictionary (p => p [0], p => p [1]) : null;

	public static bool Exists (string path)
	{
		var (file, tag) = Parse (path);
		var values = Read (file);
		return values != null && (tag == "" || values.ContainsKey (tag));
	}

	public static void Save<T> (T value, string path)
	{
		var (file, tag) = Parse (path);
		var values = Read (file) ?? new Dictionary<string, string> ();
		values [tag] = Convert.ToString (value, CultureInfo.InvariantCulture);
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllLines (file, values.Select (v => v.Key + "=" + v.Value));
	}

	public static T Load<T> (string path)
	{
		var (file, tag) = Parse (path);
		return (T) Convert.ChangeType (Read (file) [tag], typeof (T), CultureInfo.InvariantCulture);
	}
}
