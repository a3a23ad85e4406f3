/*
 * Sizes a HUD health bar sprite from current and total HP, and keeps a static palette of four
 * colors keyed by bytes 0 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class PeopleHudManager : MonoBehaviour
{

    public UILabel m_heroName;
    public UISprite m_hudInfo;
    public UISprite m_hpBar;
    public int barLen;
    public int barHi;
	private int hpValue;
	private int totalHPValue;
    private bool isHeroHud = false;

    public static Dictionary<byte, Color> mpHudColor;

	static PeopleHudManager()
	{
		mpHudColor = new Dictionary<byte, Color> ();
		mpHudColor.Add (0, new Color (0.09019608f, 0.5921569f, 0.94509804f));
		mpHudColor.Add (1, new Color (0.8901961f, 0.2901961f, 0.2901961f));
		mpHudColor.Add (2, new Color (0.99607843f, 0.7058824f, 0.2f));
		mpHudColor.Add (3, new Color (0.85490197f, 0.85490197f, 0.85490197f));
	}

    public void SetFriend(bool isFriend, bool self = false)
    {
    }

    public void SetIsHeroHud(bool hero)
    {
        isHeroHud = hero;
    }
    
    public void SetHp(int hp, int totalHP)
    {
        // A total of 0 is ignored, which avoids dividing by zero.
        if (totalHP == 0)
            return;

        // Width grows linearly from 12 pixels at 0 HP to barLen at full HP. Example: barLen 112
        // with hp 50 of 100 gives 12 + 100 * 0.5 = 62.
        int newLen = (int)(12f + (barLen - 12) * 1f * hp / totalHP);
        if (newLen == barLen)
        {
            if (m_hpBar.width > 12 && m_hpBar.width < 60 && hp != totalHP)
            {
                Debug.Log("error");
            }
        }
        m_hpBar.SetDimensions(newLen, barHi);
		hpValue = hp;
    }  
    
	public void SetHpReverse(int hp, int totalHP)
	{
		if (totalHP == 0)
			return;	
    }

	public void SetMpReverse(int mp, int totalMP)
	{
		if (totalMP == 0)
			return;
	}

	public void SetTotalHP(int totalHP)
	{
		totalHPValue = totalHP;

		// Redraws the bar with the last HP passed to SetHp against the new total.
		SetHp(hpValue, totalHP);
	}
}
