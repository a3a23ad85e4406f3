// Stand-in for the Unity engine (see README): WWW, a real HTTP GET run on a background thread; a coroutine waits on it until isDone.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_url;
		volatile bool m_done;
		volatile float m_progress;
		byte[] m_bytes = new byte[0];
		string m_error;
		Texture2D m_texture;

		public WWW(string url)
		{
			m_url = url;
			Thread t = new Thread(Fetch);
			t.IsBackground = true;
			t.Start();
		}

		void Fetch()
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_url);
				req.Method = "GET";
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
				using (Stream s = resp.GetResponseStream())
				{
					long total = resp.ContentLength;
					MemoryStream ms = new MemoryStream();
					byte[] buf = new byte[8192];
					int n;
					while ((n = s.Read(buf, 0, buf.Length)) > 0)
					{
						ms.Write(buf, 0, n);
						if (total > 0) m_progress = Math.Min(1f, (float)ms.Length / total);
					}
					m_bytes = ms.ToArray();
				}
			}
			catch (WebException e)
			{
				HttpWebResponse r = e.Response as HttpWebResponse;
				m_error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			m_progress = 1f;
			m_done = true;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_progress; } }
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		/// <summary>
		/// Always decodes as UTF-8 here; Unity's text uses the charset named in the response
		/// headers when there is one.
		/// </summary>
		public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		// Images are not decoded here: a blank texture stands for the downloaded picture.
		public Texture2D texture { get { if (m_texture == null) m_texture = new Texture2D(2, 2); return m_texture; } }
		public override bool keepWaiting { get { return !m_done; } }
		/// <summary>
		/// Empty here, so the fetch thread runs on to the end; Unity's Dispose aborts the request.
		/// </summary>
		public void Dispose() { }
	}
}
