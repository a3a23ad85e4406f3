using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Binary (de)serialisation of a list, for the task file.
/// </summary>
public static class SerializeTool
{
	public static byte[] Serialize<T>(List<T> list)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			new BinaryFormatter().Serialize(ms, list);
			return ms.ToArray();
		}
	}

	/// <summary>
	/// Null when the file is missing or unreadable.
	/// </summary>
	public static List<T> Deserialize<T>(string path)
	{
		try
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return new BinaryFormatter().Deserialize(fs) as List<T>;
			}
		}
		catch (Exception)
		{
			return null;
		}
	}
}
