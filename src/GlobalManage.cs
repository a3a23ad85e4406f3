/*
 * Starts the event processor, keeps a millisecond clock running, connects to the center server and
 * owns the game client until teardown. Awake calls StartInit, then InitTime, then InitData. After
 * that, Update advances both the local tick and the server time by each frame's duration. On
 * destroy or quit, it sends an offline request with the current mode and releases the socket.
 */
using System;
using UnityEngine;

public class GlobalManage : MonoBehaviour
{
	public static GlobalManage m_globaManage = null;

	public static long m_tickTimeMS;

	public static long m_deltaTime;

	public EventProcessor m_eventProcessor;

	public SceneModule m_sceneModule;

	public TUIManage m_uiModule;

	public GameObject trailer;

	private GameObject trailerInstance;

	public short m_CurrentGameMode = GameConfig.DEFAULE_MODLE;

	private GameClient m_gameClient;

	public static bool networkconnected;

	public GameClient GameClient
	{
		get
		{
			return this.m_gameClient;
		}
		set
		{
			this.m_gameClient = value;
		}
	}

	private void Awake()
	{
		this.m_eventProcessor.StartInit();
		this.InitTime();
		this.InitData();
	}

	private void InitTime()
	{
		GlobalManage.m_tickTimeMS = TimeHelp.GetSystemTime();
		// long.MinValue marks that no delta has been measured yet.
		GlobalManage.m_deltaTime = long.MinValue;
	}

	private void Update()
	{
		// Frame time in whole milliseconds. The cast truncates, so a 0.0167 s frame adds 16.
		long deltaMs = (long)(Time.deltaTime * 1000f);
		GlobalManage.m_tickTimeMS += deltaMs;
		TimeHelp.s_serverCurrentTime += deltaMs;
	}

	private void InitData()
	{
		// The static instance is set before the client connects, because the message handlers
		// read it.
		GlobalManage.m_globaManage = this;
		this.m_gameClient = GameClient.GetConnectedGameClientFromDomain(GameClient.CENTER_ADDRESS, GameClient.CENTER_PORT, delegate
		{
			// Once connected (the first time only), the client notice is sent with the version code
			// and channel, so the server learns who the client is.
			GameClient.instance.Send(GameMessageFactory.Construct_CLIENT_NOTICE_REQ(GameConfig.VERSION_CODE, GameConfig.USER_CHANNEL_FACEBOOK, string.Empty), true);
		});
		this.trailerInstance = UnityEngine.Object.Instantiate<GameObject>(this.trailer);
		UnityEngine.Object.DontDestroyOnLoad(this.trailerInstance);
	}

	private void OnDestroy()
	{
		// The field is cleared after release, so only the first of OnDestroy and OnApplicationQuit
		// to run sends the offline request and releases the socket.
		if (this.GameClient != null)
		{
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_OFF_LINE_REQ(this.m_CurrentGameMode, 0), false);
			this.GameClient.ReleaseSocket(false);
			this.GameClient = null;
		}
	}

	private void OnApplicationQuit()
	{
		if (this.GameClient != null)
		{
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_OFF_LINE_REQ(this.m_CurrentGameMode, 0), false);
			this.GameClient.ReleaseSocket(false);
			this.GameClient = null;
		}
	}

	private void AndroidOnDestroy(string msg)
	{
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_OFF_LINE_REQ(this.m_CurrentGameMode, 0), false);
	}

	private void message(string msg)
	{
		Debug.Log(msg + ", this msg from unity!!***************************");
	}

	/// <summary>
	/// Needs InitData to have created trailerInstance first. DontDestroyOnLoad keeps that instance
	/// alive across scene loads.
	/// </summary>
	public void DisplayTrailer(bool show)
	{
		this.trailerInstance.SetActive(show);
	}
}
