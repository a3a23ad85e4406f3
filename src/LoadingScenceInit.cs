/*
 * Loads the scene named in LoadManager after one frame, unloading unused assets first, and passes
 * the running operation to LoadManager each frame to update the loading UI. Scene activation is
 * held back, so the loaded scene switches in only when something sets allowSceneActivation to true
 * again.
 */
using UnityEngine;
using System.Collections;
public class LoadingScenceInit : MonoBehaviour
{
    public static LoadingScenceInit m_instance;
    // Use this for initialization
    AsyncOperation loadOperation;
    void Awake()
    {
        m_instance = this;

        // Without a pending name nothing loads here; StartLoadLevel can be called later instead.
        if (LoadManager.m_instance.loadingSceneName != null)
        {
            StartLoadLevel();
        }
    }

	public void StartLoadLevel()
	{
		StartCoroutine (loadScene());
	}

    IEnumerator loadScene()
    {
		yield return new WaitForEndOfFrame ();
        Resources.UnloadUnusedAssets();

        loadOperation = Application.LoadLevelAsync(LoadManager.m_instance.loadingSceneName);
        // Clearing the name stops a later Awake of this scene from starting the same load again.
        LoadManager.m_instance.loadingSceneName = null;
        loadOperation.allowSceneActivation = false;
        yield return loadOperation;
    }

    void Update()
    {
        if (loadOperation != null)
        {
            LoadManager.m_instance.UpdateLoadingUI(loadOperation);
        }
    }

}
