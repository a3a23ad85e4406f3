using UnityEngine;
using System.Text;

/// <summary>
/// The end-of-battle panel: income, EXP and every player's pointer, the reward ring (KevinShow, whose
/// double button asks for the double reward) and the way back to the main menu.
/// </summary>
public class TGameEndPanel : MonoBehaviour
{
	public UILabel m_LblIncome;
	public UILabel m_LblExp;
	public UILabel m_LblPointers;
	public KevinShow m_KevinShow;
	public UIButton m_BtnBack;

	void Awake()
	{
		UIEventListener.Get(m_BtnBack.gameObject).onClick = delegate(GameObject btn) {
			MyAnalystics.TrackUserOperation(MyAnalystics.op_LeaveGameToMM);
			ClearInGameData();
			Back2MM();
		};
	}

	/// <summary>
	/// Drops the battle's objects, HUDs and hero lists.
	/// </summary>
	public static void ClearInGameData()
	{
		DataEnvironment.m_instance.CleanGameData();
		TInGamePanel inGame = GlobalManage.m_globaManage.m_uiModule.GetTInGamePanel();
		inGame.ClearHudInfo();
		inGame.ResetInGamePanel();
		SceneModule.ClearSelectHeroList();
	}

	/// <summary>
	/// Back to the login scene and the main menu.
	/// </summary>
	public static void Back2MM()
	{
		Application.LoadLevel(GameConfig.Scence_LoginScence);
		GlobalManage.m_globaManage.DisplayTrailer(true);
		GlobalManage.m_globaManage.m_uiModule.ShowMainMenu();
	}

	/// <summary>
	/// The income opens the panel; EXP and pointers follow it.
	/// </summary>
	public void SetIncome(short[] income)
	{
		gameObject.SetActive(true);
		m_LblIncome.text = Join(income);
	}

	public void SetEXP(short[] exp)
	{
		m_LblExp.text = Join(exp);
	}

	/// <summary>
	/// One line per player: name, level, kills/deaths/assists, income.
	/// </summary>
	public void SetPointers(BattleFieldPointer[] pointers)
	{
		StringBuilder sb = new StringBuilder();
		foreach (BattleFieldPointer p in pointers)
			sb.AppendFormat("{0} Lv{1} {2}/{3}/{4} {5}\n", p.PlayerName, p.HeroLevel, p.KillNumber, p.DeadNumber, p.AssistNumber, p.Income);
		m_LblPointers.text = sb.ToString();
	}

	private static string Join(short[] values)
	{
		return string.Join(" ", System.Array.ConvertAll(values, v => v.ToString()));
	}
}
