/*
 * Wraps one PoolManager spawn pool for creating, spawning and returning effect objects.
 * Constructing it sets the global instance and looks up the pool by name, so that pool must
 * already be registered. InitEffectObj applies an effect entry's side actions for its owner, gets
 * the prefab from EffectManager and spawns a clone. StopParticle and DespawnObj return clones to
 * the pool.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class ResourceManager
{
    const string POOL_NAME = "GameObjectPool";
    public static ResourceManager m_instance;

    public SpawnPool m_GamePool;//Spawned Prefabs Pool

    public ResourceManager()
    {
        m_instance = this;
        m_GamePool = PoolManager.Pools[POOL_NAME];
    }

    /// <summary>
    /// Registers a pool for one prefab and records its options in the spawn pool's option list;
    /// EffectManager calls this once per distinct prefab.
    /// </summary>
    public void CreateObjPool(Transform prefab, int number = 1)
    {
        PrefabPool pool = new PrefabPool(prefab);
        pool.preloadAmount = 1; // Preload one clone
        pool.limitInstances = true; // Limit the total number spawned to the pool
        pool.limitFIFO = false; // Limit by FIFO (limitAmount is ignored)
        pool.limitAmount = 500;  // Limit to 500 instances
        pool.cullDespawned = true;  // Automatically cull prefabs over time
        pool.cullAbove = 50;       // When there are more than cullAbove
        pool.cullDelay = 10;       // wait cullDelay seconds
        pool.cullMaxPerPass = 5;  // and destroy cullMaxPerPass prefabs every second
        m_GamePool._perPrefabPoolOptions.Add(pool);
        m_GamePool.CreatePrefabPool(pool);
    }

    #region Effect
    /// <summary>
    /// A non-zero ownerID with a matching entry runs the entry's side actions before any spawn;
    /// ownerID 0 or an unknown key skips them.
    /// </summary>
    public Transform InitEffectObj(string key, Vector3 pos, Quaternion rot, int ownerID = 0)
    {
        EffectEntry effectEntry = EffectManager.m_instance.GetEffectEntryByKey(key);
        if (ownerID != 0)
        {
            if (effectEntry != null)
            {
                // Shakes only when the owner is the controlled player and the entry names a shake,
                // so ControlPlayer must be set whenever an owner is given.
                if (ownerID == DataEnvironment.m_instance.ControlPlayer.Id && effectEntry.shakeID != -1)
                {
                    CameraShake.Instance.ShakeCamera(DataEnvironment.m_instance.CameraShakeManager.GetShakeInfo(effectEntry.shakeID), DataEnvironment.m_instance.ControlPlayer.transform);
                }

                // Assumes the owner is a PlayerRole registered in the player manager.
                if (effectEntry.closeWeaponEffect)
                {
                    (DataEnvironment.m_instance.PlayerManager.GetLivingById(ownerID) as PlayerRole).SetWeaponEffect(0);

                }
                if (effectEntry.closeLineEffectID != -1)
                {
                    // Every object in the pool receives the value, the close-line id and the
                    // owner; objects without the handler are skipped.
                    m_GamePool.BroadcastMessage("HitTargetAndClose", new int[] { effectEntry.value, effectEntry.closeLineEffectID, ownerID }, SendMessageOptions.DontRequireReceiver);
                }
                if (effectEntry.auraMate != -1)
                {

                    // The aura key is built from the id, so auraMate 3 adds "AURA3".
                    DataEnvironment.m_instance.PlayerManager.GetLivingById(ownerID).GetComponent<LivingObjectEffectManager>().AddAroundFieldEffectToLivingObject(LivingObjectEffectManager.AURA, "AURA" + effectEntry.auraMate, false);
                }
                // Empty entries run only their side actions and spawn nothing.
                if (effectEntry.isEmpty)
                {
                    return null;
                }
            }
        }
        Transform target;
        GameObject effectPrefab = EffectManager.m_instance.GetEffectByKey(key);
        if (effectPrefab == null)
        {
            return null;
        }

        target = effectPrefab.transform;

        if (target == null)
        {
            return null;
        }

        // Spawned with no parent and renamed to the key, so clones carry their lookup key as their
        // name.
        Transform spawned = m_GamePool.Spawn(target, pos, rot, null);

        if (spawned)
        { 
            spawned.name = key;
        }
        return spawned;
    }

    public void DespawnObj(Transform prefab, float delayTime = 0)
    {
        if (m_GamePool == null)
        {
            return;
        }
        // Returns the clone under the pool's own transform after the delay.
        m_GamePool.Despawn(prefab, delayTime, m_instance.m_GamePool.transform);
    }

    /// <summary>
    /// Inactive objects are left alone. Otherwise it fades the sprite to transparent over timeDelay
    /// and despawns after the same delay, so the fade ends as the object returns to the pool. The
    /// effect needs MovingEffectAI and SpriteRenderer components.
    /// </summary>
    public static void StopParticle(Transform effect, bool stopEmitterNow = true, float timeDelay = 0)
    {
        if (!effect.gameObject.activeInHierarchy)
        {
            return;
        }
        effect.GetComponent<MovingEffectAI>().StopUpdate();
        DG.Tweening.ShortcutExtensions43.DOFade(effect.GetComponent<SpriteRenderer>(), 0, timeDelay);
        m_instance.DespawnObj(effect, timeDelay);
    }

    #endregion

    #region HitEffect
    public void ShowHitEffect(int hitEffectID, Transform target, Quaternion rotate, int ownerid)
    {
        if (!target || hitEffectID == -1) return;
        // For example, id 7 gives the key "TARGETEFFECTSUMMONED7".
        string hitEffectKey = "TARGETEFFECTSUMMONED" + hitEffectID;
        ShowHitEffect(hitEffectKey, target, rotate, ownerid);
    }

    public void ShowHitEffect(string key, Transform target, Quaternion rotate, int ownerid)
    {
        // Spawns at the child named HurtPoint when present, otherwise at the target's own
        // position.
        Transform hurtPos = target.Find("HurtPoint");

        Vector3 targetPos = target.position;
        if (hurtPos)
        {
            targetPos = hurtPos.position;
        }

        InitEffectObj(key, targetPos, rotate, ownerid);
    }
    #endregion
}
