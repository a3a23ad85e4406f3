// Stand-in for the Unity engine (see README): SystemInfo, the device's identity (from this machine).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		static string s_id;

		// Stable for this machine and user, as Unity's is for a device.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					byte[] h = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					StringBuilder sb = new StringBuilder();
					foreach (byte b in h) sb.Append(b.ToString("x2"));
					s_id = sb.ToString();
				}
				return s_id;
			}
		}
	}
}
