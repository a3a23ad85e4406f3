/*
 * Builds the table of effect prefabs used in a game and keeps one spawn pool per distinct prefab.
 * SetFilter must run before Init. Init parses the effect XML into EffectEntry records, keeps
 * entries whose owner is in the filter, and adds fixed helper prefabs. It then loads each path and
 * registers a pool through ResourceManager.m_instance, which must already exist. Lookups key on
 * typeValuePair, and GetEffectByKey loads a listed effect that was not preloaded on first request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

public class EffectManager
{
    /// <summary>
    /// Set by the constructor, so the most recently constructed manager is the global one.
    /// </summary>
    public static EffectManager m_instance;

    /// <summary>
    /// Effect key to Resources path, for the prefabs preloaded by Init.
    /// </summary>
    private Dictionary<string, string> curGameUsedGfxKey2PathDic = new Dictionary<string, string>();
    /// <summary>
    /// Effect key to loaded prefab; several keys may share one prefab.
    /// </summary>
    private Dictionary<string, GameObject> effectDictionary = new Dictionary<string, GameObject>();

    private List<string> filterName;

    public EffectManager()
    {
        m_instance = this;
    }

    private List<EffectEntry> effectEntryList;

    public void Init()
    {
        InitEffectPathDictionary();
        InitEffectDictionary();
    }

    /// <summary>
    /// Only the first entry with a given key is kept, and a later duplicate is ignored. Owner
    /// matching is exact and case-sensitive, so an owner written in lower case in the XML never
    /// matches the uppercased filter.
    /// </summary>
    private void InitEffectPathDictionary()
    {
        ReadXml();
        int count = effectEntryList.Count;
        for (int i = 0; i < count; i++)
        {
            if (filterName.Contains(effectEntryList[i].owner) && !curGameUsedGfxKey2PathDic.ContainsKey(effectEntryList[i].typeValuePair))
            {
                curGameUsedGfxKey2PathDic.Add(effectEntryList[i].typeValuePair, GetPath(effectEntryList[i]));
            }
        }
        // These keys are added with Add, which throws if an XML entry already produced the same
        // key.
        curGameUsedGfxKey2PathDic.Add("EFFECT_SELECT", "MappingAsset/Prefab/SELECT");
        curGameUsedGfxKey2PathDic.Add("SkillRange", "MappingAsset/Prefab/SkillRange");
        curGameUsedGfxKey2PathDic.Add("TowerAttackRange1", "MappingAsset/Prefab/TowerAttackRange1");
        curGameUsedGfxKey2PathDic.Add("TowerAttackRange2", "MappingAsset/Prefab/TowerAttackRange2");
        curGameUsedGfxKey2PathDic.Add("TowerAttackRange3", "MappingAsset/Prefab/TowerAttackRange3");

        curGameUsedGfxKey2PathDic.Add("GroundEffect", "MappingAsset/Prefab/GroundEffect");
        curGameUsedGfxKey2PathDic.Add("GroundAreaEffect", "MappingAsset/Prefab/GroundAreaEffect");
        curGameUsedGfxKey2PathDic.Add("GroundArrowEffect", "MappingAsset/Prefab/GroundArrowEffect");
    }

    /// <summary>
    /// Must follow InitEffectPathDictionary, since it walks the path table that method filled.
    /// </summary>
    private void InitEffectDictionary()
    {
        foreach (KeyValuePair<string, string> item in curGameUsedGfxKey2PathDic)
        {
            AddEffect2EffectDictAndPool(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Joins path, type and name with slashes; for example, "Fx", "Hit" and "Spark" give
    /// "Fx/Hit/Spark". A null entry yields an empty string.
    /// </summary>
    private string GetPath(EffectEntry effectEntry)
    {
        if (effectEntry == null)
        {
            return String.Empty;
        }

        StringBuilder path = new StringBuilder().Append(effectEntry.path).Append("/").
            Append(effectEntry.type).Append("/").Append(effectEntry.name);
        return path.ToString();

    }

    /// <summary>
    /// A prefab already stored under another key is added as an alias without a second pool. A new
    /// prefab gets its entry and one pool. A path that loads nothing is skipped without error.
    /// </summary>
    private void AddEffect2EffectDictAndPool(string effectKey, string effectPath)
    {
        GameObject prefab = Resources.Load(effectPath) as GameObject;

        // When the dictionary holds a null value, a null prefab matches too, but nulls are never
        // stored, so this branch is taken only for real prefabs.
        if (effectDictionary.ContainsValue(prefab) && !effectDictionary.ContainsKey(effectKey))
        {
            effectDictionary.Add(effectKey, prefab);
        }
        else if (prefab != null)
        {
            effectDictionary.Add(effectKey, prefab);
            ResourceManager.m_instance.CreateObjPool(prefab.transform);
        }
    }

    /// <summary>
    /// get the GameObject on Dictionary through the effect type followed by its value
    /// </summary>
    /// <param name="typeValuePair"></param>
    /// <returns></returns>
    public GameObject GetEffectByKey(String typeValuePair)
    {
        if (effectDictionary.ContainsKey(typeValuePair))
        {
            return effectDictionary[typeValuePair];
        }
        // A key listed in the XML but filtered out at Init is loaded and pooled now. The second
        // check covers a path that loads no prefab, which returns null. The fixed helper keys have
        // no entry, so they resolve only through the preloaded table.
        if (isEffectExist(typeValuePair))
        {
            AddEffect2EffectDictAndPool(typeValuePair, GetPath(GetEffectEntryByKey(typeValuePair)));
            if (effectDictionary.ContainsKey(typeValuePair))
            {
                return effectDictionary[typeValuePair];
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the owner filter and affects only a later Init. Hero names are uppercased, so
    /// "Ashe" becomes "ASHE", and the three fixed owners are always added.
    /// </summary>
    public void SetFilter(List<String> heroNames)
    {
        filterName = new List<string>();

        for (int i = 0; i < heroNames.Count; i++)
        {
            filterName.Add(heroNames[i].ToUpper());
        }
        filterName.Add("TOWER");
        filterName.Add("SOILDER");
        filterName.Add("OTHER");
    }

    /// <summary>
    /// Each call replaces effectEntryList. Required attributes are read unconditionally, and
    /// optional ones keep their EffectEntry defaults when absent. Number parsing uses the current
    /// culture.
    /// </summary>
    private void ReadXml()
    {
        XmlDocument xmlDocument = AssetsManage.GetEffectResourceXml();
        effectEntryList = new List<EffectEntry>();

        XmlNodeList effectList = xmlDocument.GetElementsByTagName("Effect");

        for (int i = 0; i < effectList.Count; i++)
        {
            EffectEntry effectEntry = new EffectEntry();
            effectEntry.path = effectList[i].Attributes["path"].Value;
            effectEntry.type = effectList[i].Attributes["type"].Value;
            effectEntry.owner = effectList[i].Attributes["owner"].Value;
            effectEntry.name = effectList[i].Attributes["name"].Value;
            effectEntry.value = int.Parse(effectList[i].Attributes["value"].Value);
            effectEntry.lifetime = float.Parse(effectList[i].Attributes["lifetime"].Value);
            // Weapon effects are keyed by type plus the element's text, others by type plus value;
            // for example, type "HIT" with value 12 gives "HIT12".
            effectEntry.typeValuePair = effectEntry.type + ((effectEntry.type == GameConfig.EFFECT_WEAPON) ? effectList[i].InnerText : effectEntry.value.ToString());

            if (effectList[i].Attributes["skillCDIndex"] != null)
            {
                effectEntry.skillCDIndex = int.Parse(effectList[i].Attributes["skillCDIndex"].Value);
            }
            if (effectList[i].Attributes["afterVerticalEffect"] != null)
            {
                // byte.Parse accepts only 0 to 255 here, even though the field is an int.
                effectEntry.afterVerticalEffect = byte.Parse(effectList[i].Attributes["afterVerticalEffect"].Value);
            }
            if (effectList[i].Attributes["shakeID"] != null)
            {
                effectEntry.shakeID = byte.Parse(effectList[i].Attributes["shakeID"].Value);
            }
            if (effectList[i].Attributes["closeWeaponEffect"] != null)
            {
                effectEntry.closeWeaponEffect = bool.Parse(effectList[i].Attributes["closeWeaponEffect"].Value);
            }
            if (effectList[i].Attributes["closeLineEffectID"] != null)
            {
                effectEntry.closeLineEffectID = int.Parse(effectList[i].Attributes["closeLineEffectID"].Value);
            }
            if (effectList[i].Attributes["closerHitEffect"] != null)
            {
                effectEntry.closerHitEffect = int.Parse(effectList[i].Attributes["closerHitEffect"].Value);
            }
            if (effectList[i].Attributes["isEmpty"] != null)
            {
                effectEntry.isEmpty = bool.Parse(effectList[i].Attributes["isEmpty"].Value);
            }
            if (effectList[i].Attributes["targetEffect"] != null)
            {
                effectEntry.targetEffect = int.Parse(effectList[i].Attributes["targetEffect"].Value);
            }
            if (effectList[i].Attributes["auraMate"] != null)
            {
                effectEntry.auraMate = int.Parse(effectList[i].Attributes["auraMate"].Value);
            }
            if (effectList[i].Attributes["motionGfxOnWeapon"] != null)
            {
                effectEntry.motionGfxOnWeapon = bool.Parse(effectList[i].Attributes["motionGfxOnWeapon"].Value);
            }
            if (effectList[i].Attributes["secEffect"] != null)
            {
                effectEntry.secEffect = int.Parse(effectList[i].Attributes["secEffect"].Value);
            }
            effectEntryList.Add(effectEntry);
        }
    }

    /// <summary>
    /// Linear scan over all entries, including those filtered out at Init.
    /// </summary>
    private bool isEffectExist(string typeValue)
    {
        int number = effectEntryList.Count;
        for (int i = 0; i < number; i++)
        {
            string key = effectEntryList[i].typeValuePair;
            if (key.Equals(typeValue))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry with the key, or null; InitEffectObj treats null as an effect with
    /// no side actions.
    /// </summary>
    public EffectEntry GetEffectEntryByKey(string key)
    {
        int number = effectEntryList.Count;
        for (int i = 0; i < number; i++)
        {
            if (effectEntryList[i].typeValuePair.Equals(key))
            {
                return effectEntryList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Values of one Effect element; -1 and false mean the optional attribute was absent.
/// </summary>
public class EffectEntry
{
    public String path;
    public String type;
    public String owner;
    public String name;
    public int value;
    public String typeValuePair;
    public float lifetime;
    public int skillCDIndex = -1;
    public bool closeWeaponEffect = false;
    public int afterVerticalEffect = -1;
    public int shakeID = -1;
    public int closeLineEffectID = -1;
    public int closerHitEffect = -1;
    public int targetEffect = -1;
    public bool isEmpty = false;
    public int auraMate = -1;
    public bool motionGfxOnWeapon = false;
    public int secEffect = -1;
}
