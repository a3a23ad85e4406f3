/*
 * Runs a TCP client for the game. A client is created from a host name or an address and connects
 * asynchronously; once connected it starts one thread that drains the outgoing message queue and
 * one that reads the socket and hands parsed messages to the network handle. Callers queue
 * messages through Send, which drops them while a response is awaited or a reconnect is running.
 * When the socket is found down, StartReconnect drives a five-second timer that releases the
 * socket, dials the last address again and, once connected, runs a callback that sends a reconnect
 * or login request. A static instance field holds the current client, which the timer callback
 * works through, and a callback-based send and receive path sits alongside the threaded one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.Timers;
using System.Text;
using DG.Tweening;

public class GameClient {
    /// <summary>
    /// Sizes the receive buffer and caps each read: the receive thread asks for at most this many
    /// bytes minus those still held from an unfinished message.
    /// </summary>
    public const int VALID_MESSAGE_LENGTH_LIMIT = 40960;

    /// <summary>
    /// Outgoing messages in send order; Send appends under sendLock and the send thread removes the
    /// head only after the socket accepted it.
    /// </summary>
    public List<Message> m_queue = new List<Message>();
    public long clientTime;

    private Socket m_clientSocket;
    private IAsyncResult m_iarConnect = null;
    private IAsyncResult m_iarSend = null;
    private IAsyncResult m_iarReceive = null;
    public bool m_isSend = false;

    public NetworkHandle m_networkHandle;
    /// <summary>
    /// Upper bound for one read on the callback path; a larger read there is treated as a
    /// disconnect.
    /// </summary>
    private int m_maxReceiveLength = 1024 * 10;
    /// <summary>
    /// Holds one outgoing frame: a key byte at index 0 followed by the scrambled message bytes, so
    /// a message buffer must fit in 16383 bytes.
    /// </summary>
    private byte[] m_sendbuffer = new byte[16384];

    public static readonly string REPLAY_SERVER_ADDRESS = "replay.example";
    public static readonly string NEWS_SERVER_ADDRESS = "news.example";
    public static string CENTER_ADDRESS = "center.example";
    public static int CENTER_PORT = 25365;

    /// <summary>
    /// Sequence numbers of requests sent with waitResponse; while any remain, DisplayWait is true
    /// and Send drops new messages.
    /// </summary>
    private List<int> m_waitWindowList = new List<int>();

    public Thread receiveThread = null;
    public Thread sendThread = null;

    public Action m_reconnectCallBack = null;
    public static GameClient instance;

    /// <summary>
    /// Last address and port passed to Connect, kept static so ReConnect can dial the same server.
    /// </summary>
    private static IPAddress currentServerAddress;
    private static int currentServerPort;

    private byte[] m_receiveBuffer = new byte[VALID_MESSAGE_LENGTH_LIMIT];

	/// <summary>
	/// Guards m_queue between Send on the caller's thread and the send thread.
	/// </summary>
	readonly object sendLock = new object();
	/// <summary>
	/// False from StartReconnect until a reconnect succeeds or is given up; while false, Send drops
	/// messages and CheckSocket does nothing.
	/// </summary>
	bool socketConnected = true;

    public static GameClient GetConnectedGameClientFromDomain(string domain, int port, Action connectCallBack = null)
    {
        // instance is cleared first, so until the constructor returns it holds null (address path)
        // or the new client (host-name path), never the old one.
        instance = null;
        instance = new GameClient(domain, port, connectCallBack);
        return instance;
    }

    public static GameClient GetConnectedGameClientFromIP(IPAddress ip, int port)
    {
        instance = null;
        instance = new GameClient(ip, port);
        return instance;
    }

    private GameClient(string domain, int port, Action connectCallBack)
    {
        m_networkHandle = new NetworkHandle(this);
        // both set before the connect starts: on a fast connection its callback comes at once
        instance = this;
        m_reconnectCallBack = connectCallBack;
        // The host name is resolved synchronously and only its first address is tried; a failed
        // lookup or an empty address list throws out of the constructor.
        Connect(Dns.GetHostEntry(domain).AddressList[0], port);
    }

    private GameClient(IPAddress ip, int port)
    {
        m_networkHandle = new NetworkHandle(this);
        Connect(ip, port);
    }

    public void Send(Message msg, bool waitResponse = false)
    {
        // Messages sent while waiting or reconnecting are discarded, not queued.
        if (DisplayWait())
        {
            return;
        }

        // A dead socket starts the reconnect timer and this message is dropped; it is not resent
        // after reconnecting.
        if (m_clientSocket == null || !m_clientSocket.Connected)
        {
            Debug.LogError("send fail and reconnect");
            StartReconnect();
            return;
        }

        GameConfig.GameConfigSend = msg.m_type.ToString("x");
        // The message itself still goes out; only later sends are blocked, e.g. after Send(msg
        // with m_seqNum 7, true) the list is [7] and DisplayWait stays true until
        // RemoveWaitWindowList(7).
        if (waitResponse)
        {
            AddWaitSequence(msg.m_seqNum);
        }

        lock (sendLock)
        {
            m_queue.Add(msg);
        }
    }

    public void AddWaitSequence(int sequence)
    {
        m_waitWindowList.Add(sequence);
    }

    /// <summary>
    /// Only starts the connect; success or failure shows up in ConnectCallBack, and just a
    /// SocketException thrown while starting is caught here.
    /// </summary>
    private void Connect(IPAddress ip, int port)
    {
        try
        {
            currentServerAddress = ip;
            currentServerPort = port;

            IPEndPoint ep = new IPEndPoint(ip, port);
            m_clientSocket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // The socket is passed as state so the callback ends the connect on the socket that
            // began it.
            m_iarConnect = m_clientSocket.BeginConnect(ep, new AsyncCallback(ConnectCallBack), m_clientSocket);
        }
        catch (SocketException e)
        {
            OutLog.mWriteTxt.Add("connect error :" + e.Message);
            Debug.Log("connect error :" + e.Message);
        }
    }

    /// <summary>
    /// A refused or timed-out connect throws from EndConnect into the final catch, so no threads
    /// start and the reconnect callback is kept for the next attempt.
    /// </summary>
    private void ConnectCallBack(IAsyncResult iar)
    {
        try
        {
            m_iarConnect = null;
            iar.AsyncWaitHandle.Close();
            Socket clientSocket = (Socket)iar.AsyncState;
            clientSocket.EndConnect(iar);

            // Threads of an earlier connection are aborted first so that only one pair reads the
            // queue and the socket.
            if (sendThread != null) sendThread.Abort();
            if (receiveThread != null) receiveThread.Abort();

            sendThread = new Thread(() =>
            {
                while (true)
                {
                    // The count is read without the lock, while the head is taken only inside it.
                    if (m_queue.Count > 0)
                    {

						lock (sendLock)
                        {
                            Message msg = m_queue[0];
                            // Next returns 0 to 9998 and the cast keeps the low eight bits, e.g.
                            // 300 becomes 44.
                            byte magicNum = (byte) new System.Random().Next(0, 9999);
                            m_sendbuffer[0] = magicNum;
                            GameConfig.lastSendMsgType = msg.m_type.ToString("x");
                            Array.Copy(msg.m_buffer, 0, m_sendbuffer, 1, msg.m_buffer.Length);
                            // the copy is scrambled, so a message left queued by a failed send goes out intact after the reconnect
                            GameMessageFactory.Magic(magicNum, m_sendbuffer, 1, msg.m_buffer.Length);
                            try
                            {
                                // Sends the key byte plus the message, e.g. a 20-byte message goes
                                // out as 21 bytes.
                                m_clientSocket.Send(m_sendbuffer, msg.m_buffer.Length + 1, SocketFlags.None);
                            }
                            catch (SocketException e)
                            {
                                Debug.LogError("send failed: " + e.Message);
                                // On a send error the thread ends with the message still at the
                                // head of the queue.
                                return;
                            }
                            // Removing only after a successful send keeps the queue order.
                            m_queue.RemoveAt(0);
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
            });
            sendThread.Start();

            receiveThread = new Thread(() =>
            {
                // readResult counts bytes held in the buffer from the previous parse; the next
                // Receive appends after them.
                int readResult = 0;
                long receiveTime = 0;
                long lastReceiveTime = 0;
                try
                {
                    List<Message> result = new List<Message>();
                    int searchLoopCount = 0;
                    while (true)
                    {
                        // Reads into the free tail of the buffer, e.g. with 100 bytes held it
                        // reads at offset 100, up to 40860 bytes.
                        int length = m_clientSocket.Receive(m_receiveBuffer, readResult ,GameClient.VALID_MESSAGE_LENGTH_LIMIT -readResult , SocketFlags.None);
                        lastReceiveTime = receiveTime;
                        receiveTime = TimeHelp.GetSystemTime();
                        searchLoopCount++;
                        if (length == 0)
                        {
                            // The server closed the connection.
                            OnDisconnect();
                            return;
                        }
                        // ParsingByte gets the total held bytes (new plus old) and fills result
                        // with complete messages; its return is the held count for the next read,
                        // or MESSAGE_LENGTH_OVERFLOW.
                        readResult = GameMessageFactory.ParsingByte(m_receiveBuffer, result, length + readResult);
                        if (readResult > 0)
                        {
                            Debug.LogError("===========================MsgDataNotFinish:" + searchLoopCount
                            + "MsgCount:" + result.Count
                            + ",Length:" + length + ",readResult:" + readResult + ",span:" + (receiveTime - lastReceiveTime));
                            // A partial message is logged with the time since the previous read,
                            // and the thread pauses briefly before reading the rest.
                            Thread.Sleep(10);
                        }
                        // An overflow result means the stream cannot be parsed further, so the
                        // socket is released and the thread ends.
                        if (readResult == GameMessageFactory.MESSAGE_LENGTH_OVERFLOW)
                        {
                            Debug.Log("客户端出错");
                            ReleaseSocket();
                            return;
                        }
                        if (result.Count > 0)
                        {
                            // Parsed messages are handled on this receive thread, then the list is
                            // reused for the next read.
                            GameMessageFactory.HandleMessage(result.ToArray(), m_networkHandle);
                            result.Clear();
                        }
                    }
                }
                catch (SocketException e)
                {
                    // Receive errors end the thread with a log only; reconnecting starts later,
                    // when Send or CheckSocket finds the socket down.
                    Debug.LogError("socket已经断开..." + "SocketException:" + e.Message);
                }
                catch (ObjectDisposedException ode)
                {
                    Debug.LogError("socket已经断开..." + "ObjectDisposedException:" + ode.Message);
                }
                catch (ArgumentNullException ane)
                {
                    Debug.LogError("socket已经断开..." + "ArgumentNullException:" + ane.Message + ",readResult:" + readResult + " stackTrace:" + ane.StackTrace);
                }
            });
            receiveThread.Start();

            // 重連成功回調
            if (m_reconnectCallBack != null)
            {
                // The callback runs on the connect-completion thread after both threads have
                // started, so a request it sends is picked up by the new send thread; clearing it
                // makes it run once.
                m_reconnectCallBack();
                m_reconnectCallBack = null;
            }
        }
        catch (SocketException e)
        {
            Debug.LogError(e.Message);
        }
    }

	// 以下异步方式暂不考虑
    private void PostSend()
    {
        try
        {
            // Unlike the send thread, this path scrambles msg.m_buffer itself before copying it,
            // so afterwards the message object holds scrambled bytes.
            if (m_queue.Count > 0)
            {
                Message msg = m_queue[0];

                //加密
                byte magicNum = (byte) new System.Random().Next(0, 9999);
                GameMessageFactory.Magic(magicNum, msg.m_buffer, 0, msg.m_buffer.Length);
                m_sendbuffer[0] = magicNum;
                GameConfig.lastSendMsgType = msg.m_type.ToString("x");

                Array.Copy(msg.m_buffer, 0, m_sendbuffer, 1, msg.m_buffer.Length);
                // The message is the async state so SendCallBack can remove exactly this object
                // from the queue.
                m_iarSend = m_clientSocket.BeginSend(m_sendbuffer, 0, msg.m_buffer.Length + 1, SocketFlags.None, new AsyncCallback(SendCallBack), msg);
            }
        }
        catch (SocketException e)
        {
            Debug.LogError("GameClient.PostSend error : " + e.ToString());
	        GameConfig.GameConfigRelease ="GameClient.PostSend error : " + e.ToString();
            OnDisconnect();
        }
    }

    private void SendCallBack(IAsyncResult iar)
    {
        try
        {
            m_iarSend = null;
            iar.AsyncWaitHandle.Close();
            Message msg = (Message)iar.AsyncState;
            m_clientSocket.EndSend(iar);

            if (m_queue.Contains(msg))
            {
                m_queue.Remove(msg);
            }

            // The next send is chained only after this one ends, so one BeginSend is outstanding
            // at a time; m_isSend clears when the queue drains.
            if (m_queue.Count > 0)
            {
                PostSend();
            }
            else
            {
                m_isSend = false;
            }
        }
        catch (SocketException e)
        {
            Debug.LogError(e.Message);
            OnDisconnect();
        }
    }


    private void PostReceive()
    {
        try
        {
            // Each read gets a fresh state object with its own 10240-byte buffer.
            StateObjectForRecvData state = new StateObjectForRecvData();
            state.m_socket = m_clientSocket;
            m_iarReceive = m_clientSocket.BeginReceive(state.m_buffer, 0, state.m_buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallBack), state);
        }
        catch (SocketException e)
        {
            Debug.LogError(string.Format("***** client 278 network post recv error:{0} , msg:{1}", e.SocketErrorCode, e.ToString()));
            OnDisconnect();
        }

        // 重連成功回調
        if (m_reconnectCallBack != null)
        {
            // Runs the pending reconnect callback once, even when BeginReceive threw.
            m_reconnectCallBack();
            m_reconnectCallBack = null;
        }
    }

    /// <summary>
    /// WouldBlock reposts the read; zero bytes, a read over m_maxReceiveLength or another error
    /// disconnects; any other read posts the next one.
    /// </summary>
    private void ReceiveCallBack(IAsyncResult iar)
    {
        m_iarReceive = null;
        iar.AsyncWaitHandle.Close();
        SocketError socketError = SocketError.Success;
        StateObjectForRecvData state = (StateObjectForRecvData) iar.AsyncState;
        int length = 0;
        try
        {
            // The out overload can report an error through socketError instead of throwing, which
            // the final else branch handles.
            length = state.m_socket.EndReceive(iar, out socketError);
        }
        catch (SocketException e)
        {
            Debug.LogError("client 289 error : SocketException" + e.Message);
            if (e.SocketErrorCode != SocketError.WouldBlock)
            {
                Debug.Log(string.Format(" errorcode:{0}, exeption:{1}", e.SocketErrorCode, e.ToString()));

                OnDisconnect();
            }
            else
            {
                PostReceive();
            }
            return;
        }

        if (length >= 0)
        {
            if (length == 0)
            {
                OnDisconnect();
                return;
            }

            else if (length > m_maxReceiveLength)
            {
                OnDisconnect();
                return;
            }
        }

        else if (socketError != SocketError.WouldBlock)
        {
            Debug.LogError(string.Format("***** client 330 network recv error:{0}", socketError));

            OnDisconnect();
            return;
        }

        PostReceive();
    }

    /// <summary>
    /// 连接断开的处理
    /// </summary>
    private void OnDisconnect()
    {
        // Records the release reason in GameConfig; the release that follows also stops the
        // reconnect timer.
        GameConfig.GameConfigRelease = "OnDisconnect";
	    ReleaseSocket();
    }

    /// <summary>
    /// release4reconnect keeps the reconnect timer running, as ReConnect needs when it drops a dead
    /// socket before dialing again; any other release stops and disposes it.
    /// </summary>
    public void ReleaseSocket(bool release4reconnect = false)
    {
        if (!release4reconnect && reconnectTimer != null) {
            reconnectTimer.Stop ();
            reconnectTimer.Dispose ();
        }
        
        // Wait handles of any pending async connect, send or receive are closed.
        if (m_iarConnect != null)
        {
            m_iarConnect.AsyncWaitHandle.Close();
        }
        if (m_iarSend != null)
        {
            m_iarSend.AsyncWaitHandle.Close();
        }
        if (m_iarReceive != null)
        {
            m_iarReceive.AsyncWaitHandle.Close();
        }

        if (m_clientSocket != null)
        {
            // A socket that is not connected is only dropped from the field, not closed.
            if (!m_clientSocket.Connected)
            {
                m_clientSocket = null;
            }
            else
            {
                try
                {
                    // The queued messages (the offline notice) go out before the socket shuts down.
                    while (m_queue.Count > 0 && sendThread != null && sendThread.IsAlive) Thread.Sleep(1);
                    // Shutting down the send side tells the server no more data follows.
                    m_clientSocket.Shutdown(SocketShutdown.Send);
                    // the receive thread that releases the socket is not aborted, so it goes on to abort the send thread
                    if (receiveThread != null && receiveThread != Thread.CurrentThread) receiveThread.Abort();
                    if (sendThread != null) sendThread.Abort();
                }
                catch (Exception e)
                {
                    GameConfig.GameConfigRelease = e.Message + "  client 383";
                    Debug.LogError(e.Message + "  client 383");
                }
                finally
                {
                    Thread.Sleep(10);

                    // Runs even when shutdown or an abort threw, so the socket is closed and the
                    // field cleared.
                    m_isSend = false;
                    if (m_clientSocket != null)
                    {
                        m_clientSocket.Close();
                        m_clientSocket = null;
                    }
                    Debug.Log("**close socket**");
                }
            }
        }
    }

    /// <summary>
    /// Unknown sequence numbers are ignored; a number added twice loses one copy per call.
    /// </summary>
    public void RemoveWaitWindowList(int seqNum)
    {
        if (m_waitWindowList.Contains(seqNum))
        {
            m_waitWindowList.Remove(seqNum);
        }
    }

    /// <summary>
    /// True while a response is awaited or a reconnect is running.
    /// </summary>
    public bool DisplayWait()
    {
        return m_waitWindowList.Count > 0 || !socketConnected;
    }

    public bool IsSocketClosed()
    {
        return m_clientSocket == null || !m_clientSocket.Connected;
    }

    /// <summary>
    /// Read by the reconnect callback to choose between a reconnect request and a fresh login.
    /// </summary>
    public bool IsOnServer { get; set; }

    public bool JustReconnected { get; set; }

    /// <summary>
    /// Does nothing while a reconnect is already running, so calling it repeatedly does not restart
    /// the timer.
    /// </summary>
    public void CheckSocket()
    {
        if (!socketConnected)
        {
            return;
        }
        if (m_clientSocket == null || !m_clientSocket.Connected)
        {
            Debug.LogError("check socket and reconnect");
            StartReconnect();
            return;
        }
    }

    /// <summary>
    /// Same test as IsSocketClosed: true when there is no socket or it reports not connected.
    /// </summary>
    public bool SocketFail()
    {
        return m_clientSocket == null || !m_clientSocket.Connected;
    }

    /// <summary>
    /// 掉線重連
    /// </summary>
    private System.Timers.ElapsedEventHandler reconnectHandle;
    private System.Timers.Timer reconnectTimer;

    /// <summary>
    /// Clearing pending waits here lets the reconnect or login request through Send once
    /// socketConnected is true again.
    /// </summary>
    private void StartReconnect()
    {
        socketConnected = false;
        m_waitWindowList.Clear();
        GameConfig.lastSendMsgType = I2.Loc.ScriptLocalization.RECONNECTING;

        // An earlier timer is unhooked and disposed so that only one timer drives ReConnect.
        if (instance.reconnectTimer != null) {
            reconnectTimer.Elapsed -= reconnectHandle;
            instance.reconnectTimer.Stop();
            instance.reconnectTimer.Dispose();
        }

        // With AutoReset, ReConnect runs every five seconds on a thread-pool thread until it stops
        // the timer.
        reconnectTimer = new System.Timers.Timer(5000.0);
        reconnectHandle = new System.Timers.ElapsedEventHandler(ReConnect);
        reconnectTimer.Elapsed += reconnectHandle;
        reconnectTimer.AutoReset = true;
        reconnectTimer.Start();

        MyAnalystics.TrackUserOperation (MyAnalystics.op_StartReconnect);
    }

    public static int reconnectAttempts = 0;
    /// <summary>
    /// reconnectAttempts is post-incremented in the log, so ticks log 0 to 4; the first four ticks
    /// dial again while disconnected, and on the fifth the count reaches 5 and it gives up, about
    /// 25 seconds after StartReconnect.
    /// </summary>
    private void ReConnect(object sender, System.Timers.ElapsedEventArgs e)
    {
        Debug.Log("reconnecting!!!!!!!!!!!!!!!" + (reconnectAttempts ++));
        // A live socket ends the loop; this is checked before the attempt limit, so a connection
        // made on the last try still counts.
        if (instance.m_clientSocket != null && instance.m_clientSocket.Connected)
        {
            Debug.Log ("                              reconnected!!!!!!!");
            reconnectTimer.Elapsed -= reconnectHandle;
            instance.reconnectTimer.Stop();
            instance.reconnectTimer.Dispose();

            reconnectAttempts = 0;
            MyAnalystics.TrackUserOperation (MyAnalystics.op_Reconnected);
        }
        else if (reconnectAttempts > 4)
        {
            // Giving up sets socketConnected back to true so Send and CheckSocket work again, then
            // reports the failure through the network handle with the localized text.
            instance.socketConnected = true;
            reconnectTimer.Elapsed -= reconnectHandle;
            instance.reconnectTimer.Stop();
            instance.reconnectTimer.Dispose();
            reconnectAttempts = 0;

            instance.m_networkHandle.DoHandle_Inner_Fail (I2.Loc.ScriptLocalization.RECONNECTFAIL);
        }
        else
        {
            // Releasing with release4reconnect closes the old socket while keeping this timer
            // running.
            instance.ReleaseSocket(true);
            instance.m_reconnectCallBack = () =>
            {
                // socketConnected must be true before these sends, or Send would drop them as
                // still reconnecting.
                instance.socketConnected = true;
                Debug.Log("      j u s t r e c t e d !!!                        reconnected!!!!!!!");
                // A player who was on a server asks to resume; otherwise, if the client is ready
                // to play, it logs in again with the stored user name and password, and both
                // requests wait for a response.
                if (instance.IsOnServer)
                {
                    instance.JustReconnected = true;
                    instance.Send(GameMessageFactory.Construct_PLAYER_RECONNECT_REQ(DataEnvironment.m_instance.Summoner.SummonerID), true);
                }
                else {
                    if (DataEnvironment.m_instance.clientUptoDatetoPlay)
                    {
                        instance.Send(GameMessageFactory.Construct_CLIENT_LOGIN_REQ("0.4.1", DataEnvironment.m_instance.userName, DataEnvironment.m_instance.userPwd, 1, 1), true);
                    }
                }
            };
            // set before the connect starts: on a fast connection its callback comes at once
            instance.Connect(currentServerAddress, currentServerPort);
        }
    }


}

/// <summary>
/// m_buffer holds the bytes sent after the key byte, and m_seqNum is what Send puts into the wait
/// list.
/// </summary>
public class Message
{
    public int m_type;
    public int m_seqNum;
    public int m_length;
    public byte[] m_buffer;

    public Message()
    {
    }

    /// <summary>
    /// Lists the type in hex and every buffer byte in decimal; m_buffer must not be null.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder("type = " + m_type.ToString("x") + ", seqNum = " + m_seqNum + ", length = " + m_length + ", buffer = {");
        for (int i = 0; i < m_buffer.Length; i++)
        {
            sb.Append(m_buffer[i] + ", ");
        }
        sb.Append("}");
        return sb.ToString();
    }
}

/// <summary>
/// State for a callback read: the socket that started it and a 10240-byte buffer, the same size as
/// m_maxReceiveLength.
/// </summary>
public class StateObjectForRecvData
{
    public Socket m_socket;
    public byte[] m_buffer = new byte[1024 * 10];
}

public class MessageWithTimestamp
{
	public Message message;
	public long timestamp;
	/// <summary>
	/// Stamps the message with TimeHelp.GetSystemTime at construction.
	/// </summary>
	public MessageWithTimestamp(Message message)
	{
		this.message = message;
		this.timestamp = TimeHelp.GetSystemTime ();
	}
}
