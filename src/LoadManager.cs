using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The persistent loading manager on Global: scene loads through the loading scene (with their progress bar and the
/// load-progress handshake) and HTTP downloads (replays, news images). LoadFinishEvent is raised once per finished load,
/// then cleared.
/// </summary>
public class LoadManager : MonoBehaviour
{
	public static LoadManager m_instance;

	/// <summary>
	/// The loading overlay's progress bar; the overlay shows while it is active.
	/// </summary>
	public UISlider loadingBar;

	public string loadingSceneName { get; set; }

	public event Action LoadFinishEvent;

	private byte[] m_downloadData;
	private int m_sentPercent = -1;
	private float m_nextProgressSend;

	void Awake()
	{
		m_instance = this;
		loadingBar.gameObject.SetActive(false);
	}

	public void LoadScence(string sceneName)
	{
		loadingSceneName = sceneName;
		ResetLoadingBar();
		loadingBar.gameObject.SetActive(true);
		Application.LoadLevel(GameConfig.Scence_LoadingScence);
	}

	public void ResetLoadingBar()
	{
		loadingBar.value = 0;
		m_sentPercent = -1;
	}

	/// <summary>
	/// Called every frame by the loading scene. In battle each new percentage goes to the server, which answers gogogo
	/// (SceneModule.AllLoaded) once every player is ready; the scene activates only then (a replay never waits).
	/// </summary>
	public void UpdateLoadingUI(AsyncOperation op)
	{
		float progress = Mathf.Clamp01(op.progress / 0.9f);
		loadingBar.value = progress;
		byte percent = (byte)(progress * 100);
		if (SceneModule.CurrentGameMode == SceneModule.GAME_MODE_BATTLE
			&& (percent != m_sentPercent || (!SceneModule.AllLoaded() && Time.realtimeSinceStartup >= m_nextProgressSend)))
		{
			// Each new percentage is reported; at 100 % it is sent again every second until the server answers.
			m_sentPercent = percent;
			m_nextProgressSend = Time.realtimeSinceStartup + 1f;
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_LOAD_PROGRESS_REQ(percent), false);
		}
		if (op.progress >= 0.9f && SceneModule.AllLoaded())
		{
			op.allowSceneActivation = true;
		}
	}

	/// <summary>
	/// The map scene is up: the scene load has finished.
	/// </summary>
	public void HideLoadingUI()
	{
		loadingBar.gameObject.SetActive(false);
		RaiseLoadFinish();
	}

	/// <summary>
	/// GETs url (extra is not used: callers pass none), keeps the bytes for storeDownLoadData, then raises LoadFinishEvent.
	/// </summary>
	public void LoadDataFromHttpServer(string url, bool showLoading, object extra = null)
	{
		StartCoroutine(Download(url, showLoading));
	}

	IEnumerator Download(string url, bool showLoading)
	{
		if (showLoading)
		{
			ResetLoadingBar();
			loadingBar.gameObject.SetActive(true);
		}
		WWW www = new WWW(url);
		do
		{
			loadingBar.value = www.progress;
			yield return null;
		} while (!www.isDone);
		if (showLoading)
		{
			loadingBar.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("download " + url + " failed: " + www.error);
			yield break;
		}
		m_downloadData = www.bytes;
		RaiseLoadFinish();
	}

	void RaiseLoadFinish()
	{
		Action finished = LoadFinishEvent;
		LoadFinishEvent = null;
		if (finished != null)
		{
			finished();
		}
	}

	public void storeDownLoadData()
	{
		DataEnvironment.m_instance.replayData = m_downloadData;
	}

	/// <summary>
	/// Puts the downloaded image on the news item's "img" texture.
	/// </summary>
	public IEnumerator DownloadNewsImg(string url, Transform newsItem)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			newsItem.Find("img").GetComponent<UITexture>().mainTexture = www.texture;
		}
	}
}
