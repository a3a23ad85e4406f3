// Stand-in for the game's servers (see README): the HTTP side on port 8080. /gameserver/replay?replayName=<name>_<index>
// returns chunk <index> of a recorded battle as records in the format SceneModule.PutReplayData reads
// (i64 ts, i32 len = 12 + body, i32 type, i32 seq, body; big-endian, no magic byte); the last chunk ends with
// BATTLE_FIELD_CLOSE 0x5009. Anything under /gameserver/mm/ (the news images) is a blank 1x1 PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace GameServer
{
	public static class Replays
	{
		public class Record
		{
			public long Ts;
			public uint Type;
			public int Seq;
			public byte[] Body;
		}

		public class Recording
		{
			public string Name, Title;
			public int Views;
			public List<byte[]> Chunks = new List<byte[]>();
		}

		/// <summary>The client asks for the next chunk 30 s after the last one arrived: one chunk per 30 s of play.</summary>
		const long CHUNK_MS = 30000;
		static readonly List<Recording> s_all = new List<Recording>();

		public static void Save(List<Record> records, string name, string title)
		{
			List<Record> list = StableByTime(records);
			if (list.Count == 0 || list[list.Count - 1].Type != 0x5009)
			{
				// not ended: close it as the client's replay waits for the battle-close type
				byte[] close = new W().I8(0).I32(0).Count(0).Count(0).Count(0).ToArray();
				list.Add(new Record { Ts = list.Count > 0 ? list[list.Count - 1].Ts : 0, Type = 0x5009, Seq = -1, Body = close });
			}
			Recording rec = new Recording { Name = name, Title = title };
			long start = list[0].Ts;
			MemoryStream chunk = null;
			long window = -1;
			foreach (Record r in list)
			{
				long w = (r.Ts - start) / CHUNK_MS;
				if (w != window)
				{
					if (chunk != null) rec.Chunks.Add(chunk.ToArray());
					chunk = new MemoryStream();
					window = w;
				}
				Wire.WriteRecord(chunk, r.Ts, r.Type, r.Seq, r.Body);
			}
			rec.Chunks.Add(chunk.ToArray());
			s_all.Add(rec);
			Server.Log(string.Format("   replay {0}: {1} messages in {2} chunk(s)", name, list.Count, rec.Chunks.Count));
		}

		static List<Record> StableByTime(List<Record> records)
		{
			List<KeyValuePair<int, Record>> l = new List<KeyValuePair<int, Record>>();
			for (int i = 0; i < records.Count; i++) l.Add(new KeyValuePair<int, Record>(i, records[i]));
			l.Sort((x, y) => x.Value.Ts != y.Value.Ts ? x.Value.Ts.CompareTo(y.Value.Ts) : x.Key.CompareTo(y.Key));
			return l.ConvertAll(p => p.Value);
		}

		/// <summary>The newest recordings first.</summary>
		public static List<Recording> Newest(int n)
		{
			List<Recording> l = new List<Recording>();
			for (int i = s_all.Count - 1; i >= 0 && l.Count < n; i--) l.Add(s_all[i]);
			return l;
		}

		public static byte[] Chunk(string nameAndIndex)
		{
			int cut = nameAndIndex.LastIndexOf('_');
			int index;
			if (cut < 0 || !int.TryParse(nameAndIndex.Substring(cut + 1), out index)) return null;
			string name = nameAndIndex.Substring(0, cut);
			Recording rec = s_all.FindLast(r => r.Name == name);
			if (rec == null || index < 0 || index >= rec.Chunks.Count) return null;
			if (index == 0) rec.Views++;
			return rec.Chunks[index];
		}
	}

	public static class Http
	{
		static readonly byte[] s_blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		public static int PORT = 8080;

		public static void Start()
		{
			HttpListener l = new HttpListener();
			// the client names replay.example and news.example (the hosts file maps them to 127.0.0.1)
			foreach (string host in new[] { "127.0.0.1", "localhost", "replay.example", "news.example", "center.example" })
			{
				if (host != "127.0.0.1" && !Loopback(host)) continue;
				l.Prefixes.Add("http://" + host + ":" + PORT + "/");
			}
			l.Start();
			Server.Log("HTTP on 127.0.0.1:" + PORT + " (" + string.Join(" ", new List<string>(l.Prefixes).ToArray()) + ")");
			Thread t = new Thread(() =>
			{
				while (true)
				{
					HttpListenerContext c;
					try { c = l.GetContext(); }
					catch (Exception) { return; }
					try { Serve(c); }
					catch (Exception e) { Server.Log("   http error: " + e.Message); }
				}
			});
			t.IsBackground = true;
			t.Start();
		}

		static bool Loopback(string host)
		{
			try
			{
				foreach (IPAddress a in Dns.GetHostAddresses(host)) if (!IPAddress.IsLoopback(a)) return false;
				return true;
			}
			catch (Exception) { return false; }
		}

		static void Serve(HttpListenerContext c)
		{
			string path = c.Request.Url.AbsolutePath;
			byte[] body = null;
			string type = "application/octet-stream";
			if (path == "/gameserver/replay")
			{
				string name = c.Request.QueryString["replayName"] ?? "";
				lock (Server.Lock) body = Replays.Chunk(name);
			}
			else if (path.StartsWith("/gameserver/mm"))
			{
				body = s_blankPng;
				type = "image/png";
			}
			c.Response.StatusCode = body != null ? 200 : 404;
			Server.Log(string.Format("   HTTP GET {0} -> {1} ({2} bytes)", c.Request.Url.PathAndQuery, c.Response.StatusCode, body == null ? 0 : body.Length));
			if (body == null) body = new byte[0];
			c.Response.ContentType = type;
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.OutputStream.Close();
		}
	}
}
