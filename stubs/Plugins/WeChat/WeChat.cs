// Stand-in for the WeChat SDK plug-in (namespace YYM, see README): sign-in and billing are not rebuilt. WeChat is not
// installed and paying is not supported; a pay request is answered unpaid (errCode -2) to the "WeChatCallBack" object,
// unless a test sets WeChatPayPluginAndroid.HostPayErrCode. The signing helpers compute their values from their input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace YYM
{
	public static class WeChatPluginSettings
	{
		public const string AppID = "YOUR_WECHAT_APP_ID";
	}

	public class WeChatPluginScript : MonoBehaviour { }
}

// LoginScenceInit opens BELRENEX (not YYM) and stores GetComponent<WeChatPluginScript>() in a YYM.WeChatPluginScript field.
namespace BELRENEX
{
	public class WeChatPluginScript : YYM.WeChatPluginScript { }
}

namespace YYM
{
	public class WeChatPayReqParams
	{
		public string appid, partnerid, prepayid, package, noncestr, timestamp, sign;

		public WeChatPayReqParams(string appid, string partnerid, string prepayid, string package, string noncestr, string timestamp)
		{
			this.appid = appid;
			this.partnerid = partnerid;
			this.prepayid = prepayid;
			this.package = package;
			this.noncestr = noncestr;
			this.timestamp = timestamp;
		}
	}

	public static class WeChatPayPluginScript
	{
		static readonly System.Random s_random = new System.Random();

		public static string RandomString(int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			char[] c = new char[length];
			for (int i = 0; i < length; i++) c[i] = chars[s_random.Next(chars.Length)];
			return new string(c);
		}

		public static long GetEpochTimeStampNow()
		{
			return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		// WeChat pay signing: the non-empty fields but "sign", sorted by name, as key=value joined with '&', then
		// "&key=<apiKey>", MD5, upper-case hex.
		public static string GenSign<T>(T req, string apiKey)
		{
			IEnumerable<string> pairs = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Where(f => f.Name != "sign" && !string.IsNullOrEmpty(Convert.ToString(f.GetValue(req))))
				.OrderBy(f => f.Name, StringComparer.Ordinal)
				.Select(f => f.Name + "=" + f.GetValue(req));
			string text = string.Join("&", pairs.ToArray()) + "&key=" + apiKey;
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				return string.Concat(hash.Select(b => b.ToString("X2")).ToArray());
			}
		}
	}

	public static class WeChatPayPluginAndroid
	{
		public static int HostPayErrCode = -2;
		static string s_appId;

		public static void Init(string appId) { s_appId = appId; }

		public static bool IsWeChatInstalled() { return false; }

		public static bool IsPaySupported() { return false; }

		public static void Pay(string partnerId, string prepayId, string nonceStr, string timeStamp, string sign)
		{
			Debug.Log("WeChat pay (app " + s_appId + ", partner " + partnerId + ", prepay " + prepayId + "): answered errCode " + HostPayErrCode);
			GameObject callback = GameObject.Find("WeChatCallBack");
			if (callback != null) callback.SendMessage("OnWeChatPayResult", HostPayErrCode.ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}
}
