using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Log lines kept in persistentDataPath/outLog.txt. Lines may be added from any thread; each is appended at once.
/// </summary>
public static class OutLog
{
	public class Lines : List<string>
	{
		public new void Add(string line)
		{
			lock (this)
			{
				base.Add(line);
				File.AppendAllText(Application.persistentDataPath + "/outLog.txt", string.Join(Environment.NewLine, ToArray()) + Environment.NewLine);
				Clear();
			}
		}
	}

	public static readonly Lines mWriteTxt = new Lines();
}
