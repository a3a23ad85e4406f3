/*
 * Shows short red floating text messages through an NGUI HUD object created under UIRoot and kept
 * under this object's transform.
 */
using UnityEngine;

public class UITipManager : MonoBehaviour {
    public static UITipManager m_Instance;

    private GameObject prefab;
    private Transform target;

    private HUDText mText;
    private GameObject hudParent;
	// Use this for initialization
	void Start () {
        // Start sets the instance and builds the display, so ShowTip cannot be used before Start
        // has run.
        m_Instance = this;
        Init(transform);
	}

    public void ShowTip(string tip)
    {
        mText.Add(tip, Color.red, 2.0f);
    }

    public void Clear()
    { 
        // Destroy takes effect at the end of the frame, so indexing children inside the loop stays
        // stable.
        for (int i = 0; i < hudParent.transform.childCount; i++)
        {
            Destroy(hudParent.transform.GetChild(i).gameObject);
        }
        mText.Clear();
    }

    public void Init(Transform target)
    {
        this.target = target;
        prefab = Resources.Load("MappingAsset/Prefab/HudText") as GameObject;

        GameObject uiRoot = GameObject.Find("UIRoot");

        hudParent = NGUITools.AddChild(uiRoot, prefab);

        mText = hudParent.GetComponentInChildren<HUDText>();
        UIFollowTarget followTarget = hudParent.AddComponent<UIFollowTarget>();

        followTarget.target = target;
        hudParent.transform.parent = transform;
   
    }
}
