/*
 * Extends PlayerRole with account-level data: ids, summoner level and experience, currencies,
 * unlocked heroes and skins, and two boost countdowns. Assigning AvailableHeros marks the listed
 * careers as selectable. SetBoostTime starts a countdown, Update reduces it by elapsed
 * milliseconds, and the start menu's boost display is refreshed when a timer is set and when a
 * timer runs out.
 */
using UnityEngine;

public class Summoner : PlayerRole
{
    /// <summary>
    /// Boost type codes accepted by SetBoostTime: 0 for the xp timer, 1 for the level timer.
    /// </summary>
    public const byte BOOST_XP = 0;
    public const byte BOOST_LV = 1;

    private short[] availableHeros;
    private short[] availableSkins;

    #region 属性

    public int SummonerID { get; set; }
    public byte SummonerLevel { get; set; }
    public int SummonerEXP { get; set; }
    public int SummonerNextLevelEXP { get; set; }
    public short[] AvailableHeros
    {
        get { return availableHeros; }
        set 
        { 
            availableHeros = value;
            // Availability is recomputed on every assignment.
            UpdateCareersAvailability();
        }
    }
    public short[] AvailableSkins
    {
        get { return availableSkins; }
        set 
        { 
            availableSkins = value;
        }
    }
    public int JadeCoin { get; set; }
    public int GoldCoin { get; set; }
    public float xpTime { get; private set; }
    public float lvTime { get; private set; }
    public SkillInfo summonSkillInfo
    { 
        get;
        set;
    }
    #endregion
    /// <summary>
    /// Only ever sets IsAvailable to true. Each hero entry is an index into CareerManage's Careers
    /// array, and careers with Status 0 are made available whether or not they are listed.
    /// </summary>
    private void UpdateCareersAvailability()
    {
        Career[] careers = CareerManage.instance.Careers;
        if (AvailableHeros != null && AvailableHeros.Length > 0)
        {
            for (int i = 0; i < availableHeros.Length; i++)
            {
                careers[availableHeros[i]].IsAvailable = true;
            }
        }
        
        for (int i = 0; i < careers.Length; i++)
        {
            if (careers[i].Status == 0)
                careers[i].IsAvailable = true;
        }
    }
    private void Update()
    {
        if (xpTime > 0)
        {
            // Time.deltaTime is in seconds, so it is multiplied by 1000 to reduce the remaining
            // time in milliseconds.
            xpTime -= Time.deltaTime * 1000;
            if (xpTime < 0)
            {
                // An overshoot is clamped to zero, and the display is updated once with the other
                // timer's state left as it is.
                xpTime = 0;
                GlobalManage.m_globaManage.m_uiModule.GetStartMenu().DisplayBoostTimmer(false, lvTime > 0);
            }
        }

        if (lvTime > 0)
        {
            lvTime -= Time.deltaTime * 1000;
            if (lvTime < 0)
            {
                lvTime = 0;
                GlobalManage.m_globaManage.m_uiModule.GetStartMenu().DisplayBoostTimmer(xpTime > 0, false);
            }
        }
    }

    /// <summary>
    /// An unknown boost type changes no timer but still refreshes the boost display. The long
    /// duration is stored in a float property.
    /// </summary>
    public void SetBoostTime(byte boostType, long boostTime)
    {
        if (boostType == BOOST_XP)
            xpTime = boostTime;
        else if (boostType == BOOST_LV)
            lvTime = boostTime;

        GlobalManage.m_globaManage.m_uiModule.GetStartMenu().DisplayBoostTimmer(xpTime > 0, lvTime > 0);
    }
}
