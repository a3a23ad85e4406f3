using UnityEngine;

/// <summary>
/// The death screen over the in-game panel: who killed the player, score, level, time alive and
/// best score, then a revive countdown after which the revive button shows.
/// </summary>
public class KilledPanel : MonoBehaviour
{
	public UILabel m_LblKiller;
	public UILabel m_LblScore;
	public UILabel m_LblLevel;
	public UILabel m_LblTime;
	public UILabel m_LblBest;
	public GameObject m_NewBest;
	public UILabel m_LblRevive;
	public UIButton m_BtnRevive;
	private float m_reviveTime;

	void Awake()
	{
		UIEventListener.Get(m_BtnRevive.gameObject).onClick = delegate(GameObject btn) {
			MyAnalystics.TrackUserOperation(MyAnalystics.op_ReviveManaully);
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_REVIVE_REQ(), false);
			gameObject.SetActive(false);
		};
	}

	/// <param name="info">killer name, score, level, time alive, best score</param>
	public void InitKilledValue(string[] info, bool newBest, byte reviveSec)
	{
		m_LblKiller.text = info[0];
		m_LblScore.text = info[1];
		m_LblLevel.text = info[2];
		m_LblTime.text = info[3];
		m_LblBest.text = info[4];
		m_NewBest.SetActive(newBest);
		m_reviveTime = reviveSec;
		m_LblRevive.text = reviveSec.ToString();
		m_BtnRevive.gameObject.SetActive(reviveSec == 0);
	}

	void Update()
	{
		if (m_reviveTime <= 0)
			return;
		m_reviveTime -= Time.deltaTime;
		m_LblRevive.text = Mathf.CeilToInt(Mathf.Max(0, m_reviveTime)).ToString();
		if (m_reviveTime <= 0)
			m_BtnRevive.gameObject.SetActive(true);
	}
}
