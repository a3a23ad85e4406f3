/*
 * Attaches effect objects to hook points of a LivingObject and removes them again. ENCLOSE and
 * AURA effects go under two separate objects placed under the shared HookParent. Update moves
 * these objects with the owner each frame. Every other type goes under the child transform named
 * in effectHooks. Add and Remove share the same choice of parent, and StopAllAroundFieldEffect
 * moves the separate hooks out of view and toggles the named hook children. Buildings get no
 * separate hooks and no per-frame tracking.
 */
using UnityEngine;
using System.Collections.Generic;
public class LivingObjectEffectManager : MonoBehaviour
{
	//下面是特效挂点的id
	public const int EFFECT_HOOKS_NUM = 5;
	/// <summary>
	/// ENCLOSE and AURA pick the separate hook objects; other ids are indices into effectHooks.
	/// </summary>
	public const int HEADTOP = 0;
	public const int ENCLOSE = 1;
	public const int LEFT_HAND = 2;
	public const int RIGHT_HAND = 3;
	public const int WEAPON = 4;
	public const int AURA = 5;
	public const int EFFECT_ENHANCE = 6;

	public SkinnedMeshRenderer m_myskinMeshRender = null;

    [SerializeField]
    public SkinnedMeshRenderer m_SndMyskinMeshRender = null;

	private LivingObject owner;

	//这里要注意一下这些hook都是另起一个gameobject，不要挂在玩家身上，不然你的人会缩小100(附身动画不会正常播放) 
	private Transform correctedEncloseParent;	//enclose会有特殊情况需要修改坐标，这里存放修改的enclose的父节点，

	/// <summary>
	/// Follows the owner's x and z but never rises above GameConfig.FLOOR_Y.
	/// </summary>
	private Transform auraEffectHook;
	private Transform original_enclose_transform;	//真正获得enclose位置的中间变量
	private bool ShowAroundField = true;	//光环特效是否现实
	private List<GameObject> effectList = new List<GameObject>();
	
	public Transform connectEffectStartPoint;
	public string[] effectHooks;
	// Use this for initialization
	void Start()
	{
		// Creates the separate hooks only if Init has not already done so, then adds the default
		// aura effect.
		owner = GetComponent<LivingObject>();
		if (!owner.isBuilding())
		{
			if(!correctedEncloseParent){
				correctedEncloseParent = new GameObject("encloseParent"+gameObject.name).transform;
				correctedEncloseParent.parent = DataEnvironment.m_instance.HookParent.transform;
			}
			if(!auraEffectHook){
				auraEffectHook = new GameObject("auraParent"+gameObject.name).transform;
				auraEffectHook.parent = DataEnvironment.m_instance.HookParent.transform;
			}
			//这个地址必须放在最后赋值，不然配置文件错误，会刷新这个地址。。。这个找不到源
			original_enclose_transform = transform.Find(effectHooks[ENCLOSE]);

			AddAroundFieldEffectToLivingObject(AURA, GameConfig.EFFECT_AURA + 0);
			// Sent to the owner and all its children; objects without a CloseInMyGame receiver
			// raise no error.
			owner.BroadcastMessage("CloseInMyGame", SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
        //是应该在update里进行的，放到start没用，只有在游戏开始的时候才走一次
		if(!owner.isBuilding() && ShowAroundField)
		{			
			// Example of the clamp: with FLOOR_Y 0 and the owner at y 3, the aura hook sits at y
			// 0; at y -2 it keeps y -2.
			correctedEncloseParent.position = original_enclose_transform.position;
			auraEffectHook.transform.position = transform.position.y <= GameConfig.FLOOR_Y ? transform.position : new Vector3(transform.position.x, GameConfig.FLOOR_Y, transform.position.z);			
		}
	}
	//每次玩家附身都会载入livingobject，但是没有清空effectManager
	//然后login后LivingObject里面各个部件效果的子部件如果发生改变，他们都会读取effectManager里面原来的数据，导致错误
	public void Init(LivingObject o = null)
	{
		// Safe to call again or before Start: existing hooks and an already set owner are reused,
		// and only missing ones are created.
		if (o)
		{
			owner = o;
		}
		if(!owner)
		{
			owner = GetComponent<LivingObject>();
		}
		if(!correctedEncloseParent)
		{
			correctedEncloseParent = new GameObject("encloseParent"+gameObject.name).transform;
			correctedEncloseParent.parent = DataEnvironment.m_instance.HookParent.transform;
		}
		if(!auraEffectHook)
		{
			auraEffectHook = new GameObject("auraParent" + gameObject.name).transform;
			auraEffectHook.parent = DataEnvironment.m_instance.HookParent.transform;
		}
		if (!connectEffectStartPoint)
		{
			// Connect effects on other objects aim at this point, so by default they aim at the
			// enclose hook.
			connectEffectStartPoint = correctedEncloseParent;
		}
	}

	//自己的特效挂在自己的enclose和特效挂点上
	public void AddAroundFieldEffectToLivingObject(int type, string key, bool reset = false)
	{

		// The owner is re-read from this object's own component on every call, replacing any owner
		// passed to Init.
		owner = GetComponent<LivingObject>();
		if (owner != null)
		{
			Transform parent;
			if (type == ENCLOSE)
            {
				parent = correctedEncloseParent;
			}
			else if (type == AURA){
                parent = auraEffectHook.transform;
			}
            else
            {
                parent = transform.FindChild(effectHooks[type]);
			}

			// An existing child named after the key blocks a second copy, and an unknown hook name
			// gives a null parent, so nothing is added.
			if (parent == null || parent.Find (key) != null) {
				return;
			}
 
			// Spawned at the hook's position with the owner's rotation; the owner's Id is passed
			// on to the resource manager.
			Transform effectObj = ResourceManager.m_instance.InitEffectObj(key, parent.position, owner.transform.rotation, owner.Id);
            if (effectObj != null)
            {
                effectObj.parent = parent;
                // With reset, the effect sits exactly on its hook with unit scale.
                if (reset)
                {
                    effectObj.transform.localPosition = Vector3.zero;
                    effectObj.transform.localRotation = Quaternion.identity;
                    effectObj.localScale = Vector3.one;
                }

                //由于经常需要连接victim，所以写在这里方便
                if (effectObj.GetComponent<ConnectPlayer>() != null)
                {
                    // Looks up the living object whose id the owner holds in ConnectPlayerId and
                    // aims this effect at that object's connect start point.
                    LivingObjectEffectManager victim = DataEnvironment.m_instance.PlayerManager.GetLivingById(owner.ConnectPlayerId).GetComponent<LivingObjectEffectManager>();
                    effectObj.GetComponent<ConnectPlayer>().SetConnectTarget(victim.connectEffectStartPoint);
                }

                //为了能让特效跟着玩家自转
                if (effectObj.GetComponent<RotateWithOwner>() != null)
                {
                    effectObj.GetComponent<RotateWithOwner>().Owner = transform;
                }
                
            }
		}
	}

	//移除挂点上的特效
	public void RemoveAroundFieldEffectFromLivingObject(int type, string key)
	{
		Transform parent;
		if (type == ENCLOSE)
        {
            parent = correctedEncloseParent;
		}
		else if (type == AURA){
            parent = auraEffectHook.transform;
		}
        else
        {
            parent = transform.FindChild(effectHooks[type]);
		}

		if (parent == null)
			return;
		// Effects are found by their object name, which must match the key they were added with.
		Transform effectObj = parent.Find(key);
		if (effectObj != null)
		{
			EffectEntry entry = EffectManager.m_instance.GetEffectEntryByKey(effectObj.name);
			// Active effects are handed to ResourceManager.StopParticle; inactive ones are
			// despawned back into the game pool at once.
			if (effectObj.gameObject.activeInHierarchy)
				ResourceManager.StopParticle(effectObj, true);
			else
			{
				ResourceManager.m_instance.m_GamePool.Despawn(effectObj, ResourceManager.m_instance.m_GamePool.transform);
			}
		}
	}

    //开关特效
	public void StopAllAroundFieldEffect(bool close)
	{
		// With ShowAroundField false, Update stops moving the hooks, so they stay at the invisible
		// position until reopened.
		ShowAroundField = !close;
		if (owner == null)
		{
			owner = GetComponent<LivingObject>();
		}
		if(!owner.isBuilding())
		{
			if (close)
			{
				//这边特效暂时放到空节点中（由所有玩家共享），隐藏的时候放到看不见的位置
				correctedEncloseParent.position = DataEnvironment.m_instance.InvisibleHookParent.transform.position;
				auraEffectHook.position = DataEnvironment.m_instance.InvisibleHookParent.transform.position;
			}

			//这里是控制特效所在的节点开关
			for (int i = 0; i < effectHooks.Length; i++)
			{
				// Hook names with no matching child are skipped.
				Transform t = transform.Find( effectHooks[i] );
				if (t != null)
				{
					transform.Find(effectHooks[i]).gameObject.SetActive(!close);
				}
			}
		}
		// Runs for buildings too, so every owner needs a Collider.
		transform.GetComponent<Collider>().enabled = !close;
	}
	//遮罩shader
	public void SwitchShader(Shader s)
	{
		if (m_myskinMeshRender != null)
		{
			m_myskinMeshRender.material.shader = s; 
		}
	}
	//独立出来的enclose特效节点
	public Transform GetEncloseHook(){
		return correctedEncloseParent;
	}
}
