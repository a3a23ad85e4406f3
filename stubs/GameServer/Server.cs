// Stand-in for the game's servers (see README): the TCP side. One listener on 127.0.0.1:25365 serves both
// the center server and the game server it lists; each connection is a Session. All state changes run
// under Server.Lock (receive threads, the timer thread and the console take it in turn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class Session
	{
		static int s_nextId = 1;

		public readonly int Id;
		public readonly Socket Socket;
		readonly NetworkStream m_stream;
		readonly object m_sendLock = new object();
		public bool Closed;

		public Account Account;
		/// <summary>True once the summoner was selected on this connection (the game-server side).</summary>
		public bool OnGame;
		/// <summary>Pending TIME_SYNC pushes: seq -> the server time sent.</summary>
		public readonly Dictionary<int, long> SyncSent = new Dictionary<int, long>();
		public long NetworkDelay;

		public Session(Socket socket)
		{
			Id = s_nextId++;
			Socket = socket;
			m_stream = new NetworkStream(socket, false);
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					Frame f = Wire.Read(m_stream);
					if (f == null) break;
					Server.Log(string.Format("<- #{0} 0x{1:X8} {2} seq={3} body={4}", Id, f.Type, Names.Of(f.Type), f.Seq, f.Body.Length));
					lock (Server.Lock)
					{
						try { Server.Dispatch(this, f); }
						catch (Exception e) { Server.Log("   handler error for " + Names.Of(f.Type) + ": " + e.Message); }
						Data.SaveAccounts();
					}
				}
			}
			catch (Exception e)
			{
				if (!Closed) Server.Log(string.Format("   #{0} read ended: {1}", Id, e.Message));
			}
			lock (Server.Lock) Server.Gone(this);
		}

		/// <summary>Sends a frame with the given seq (a reply echoes the request's seq).</summary>
		public void Send(uint type, int seq, byte[] body)
		{
			if (Closed) return;
			Server.Log(string.Format("-> #{0} 0x{1:X8} {2} seq={3} body={4}", Id, type, Names.Of(type), seq, body.Length));
			byte[] frame = Wire.Encode(type, seq, body);
			try
			{
				lock (m_sendLock) m_stream.Write(frame, 0, frame.Length);
			}
			catch (Exception e)
			{
				Closed = true; // nothing more is sent on it; the socket stays as it is
				Server.Log(string.Format("   #{0} send failed: {1}", Id, e.Message));
			}
			Battle b = Server.Battle;
			if (b != null && b.Client == this) b.Record(type, seq, body);
		}

		/// <summary>The answer to req, echoing its seq; with no request (null), the same as a push.</summary>
		public void Reply(Frame req, uint type, W body) { Send(type, req == null ? -1 : req.Seq, body.ToArray()); }

		/// <summary>An unsolicited push: seq -1, never a client seq (client seqs start at 0 and grow).</summary>
		public void Push(uint type, W body) { Send(type, -1, body.ToArray()); }

		/// <summary>Resets the connection (RST, so the client's blocking Receive fails instead of reading 0 forever).</summary>
		public void Drop()
		{
			Closed = true;
			try
			{
				Socket.LingerState = new LingerOption(true, 0);
				Socket.Close();
			}
			catch (Exception) { }
		}
	}

	public static class Server
	{
		/// <summary>GameClient.CENTER_PORT; another port can be given on the command line (for tests run side by side).</summary>
		public static int PORT = 25365;
		public static readonly object Lock = new object();
		public static readonly List<Session> Sessions = new List<Session>();
		public static Battle Battle;
		/// <summary>Who the operator's commands address: the last session that selected a summoner, else the last one.</summary>
		public static Session Client
		{
			get
			{
				for (int i = Sessions.Count - 1; i >= 0; i--) if (Sessions[i].OnGame) return Sessions[i];
				return Sessions.Count > 0 ? Sessions[Sessions.Count - 1] : null;
			}
		}

		static readonly Dictionary<uint, Action<Session, Frame>> s_handlers = new Dictionary<uint, Action<Session, Frame>>();
		static TcpListener s_listener;
		static long s_refuseUntil;
		static int s_armedRefusals;

		public static void Log(string line)
		{
			lock (s_handlers) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
		}

		public static long Now() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; }

		public static void On(uint type, Action<Session, Frame> handler) { s_handlers[type] = handler; }

		public static void Dispatch(Session s, Frame f)
		{
			Action<Session, Frame> h;
			if (s_handlers.TryGetValue(f.Type, out h)) h(s, f);
			else
			{
				// No known reply: an empty frame of type|0x80000000 with the seq clears any wait on it.
				Log("   no handler; empty reply");
				s.Send(f.Type | 0x80000000, f.Seq, new byte[0]);
			}
		}

		public static void Gone(Session s)
		{
			s.Closed = true;
			Sessions.Remove(s);
			try { s.Socket.Close(); } catch (Exception) { }
			Log(string.Format("   #{0} closed", s.Id));
		}

		public static void Start()
		{
			Listen();
			Thread t = new Thread(TimerLoop);
			t.IsBackground = true;
			t.Start();
		}

		static void Listen()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, PORT);
			l.Start();
			s_listener = l;
			Thread t = new Thread(() => AcceptLoop(l));
			t.IsBackground = true;
			t.Start();
			Log("listening on 127.0.0.1:" + PORT);
		}

		static void AcceptLoop(TcpListener l)
		{
			while (true)
			{
				Socket c;
				try { c = l.AcceptSocket(); }
				catch (Exception) { return; }
				c.NoDelay = true;
				c.SendTimeout = 3000; // a client that stopped reading must not stall the server
				Session s = new Session(c);
				lock (Lock) Sessions.Add(s);
				Log(string.Format("   #{0} connected from {1}", s.Id, c.RemoteEndPoint));
				Thread t = new Thread(s.Run);
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>
		/// Refuses the next n connection attempts: the listener closes (connects fail with "refused") for n client retry
		/// periods (5 s each) plus half a period. With a client connected, it starts when that client is dropped.
		/// </summary>
		public static void Refuse(int n)
		{
			if (n <= 0) { s_armedRefusals = 0; s_refuseUntil = 0; Log("   accepting connections again"); return; }
			if (Client != null) { s_armedRefusals = n; Log("   refusing " + n + " attempts after the next drop"); }
			else StartRefusing(n);
		}

		static void StartRefusing(int n)
		{
			if (n <= 0) return;
			s_refuseUntil = Now() + n * 5000L + 2500;
			if (s_listener != null) { s_listener.Stop(); s_listener = null; }
			Log("   not listening for " + (n * 5000 + 2500) + " ms (refusing connections)");
		}

		public static void DropClient()
		{
			Session c = Client;
			if (c == null) { Log("   no client to drop"); return; }
			Log(string.Format("   dropping #{0} (reset)", c.Id));
			c.Drop();
			Sessions.Remove(c);
			if (s_armedRefusals > 0) { StartRefusing(s_armedRefusals); s_armedRefusals = 0; }
		}

		class Timed { public long Due; public Action Run; }
		static readonly List<Timed> s_timers = new List<Timed>();

		/// <summary>Runs the action after delayMs on the timer thread, under Lock.</summary>
		public static void After(long delayMs, Action a)
		{
			s_timers.Add(new Timed { Due = Now() + delayMs, Run = a });
		}

		static void TimerLoop()
		{
			while (true)
			{
				Thread.Sleep(20);
				lock (Lock)
				{
					long now = Now();
					if (s_listener == null && now >= s_refuseUntil)
					{
						try { Listen(); } catch (Exception e) { Log("   listen failed: " + e.Message); s_refuseUntil = now + 1000; }
					}
					List<Timed> due = s_timers.FindAll(t => t.Due <= now);
					s_timers.RemoveAll(t => t.Due <= now);
					foreach (Timed t in due)
					{
						try { t.Run(); }
						catch (Exception e) { Log("   timer error: " + e.Message); }
					}
				}
			}
		}
	}
}
