using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The skill tables the server sends (QUERY_ACTIVE_SKILL_RES, ACTIVE_SKILL_DATA_REQ), by skill id, and the summoner
/// skills (Resources/Data/SummonerSkills.xml). Lookups of unknown ids give null.
/// </summary>
public class ActiveSkillManager
{
	private Dictionary<int, ActiveSkill> m_activeSkills = new Dictionary<int, ActiveSkill>();
	private Dictionary<int, LineEffectSkill> m_lineEffectSkills = new Dictionary<int, LineEffectSkill>();
	private Dictionary<int, RangeSkill> m_rangeSkills = new Dictionary<int, RangeSkill>();
	private Dictionary<int, SelfSkill> m_selfSkills = new Dictionary<int, SelfSkill>();
	private Dictionary<int, SkillInfo[]> m_slotSkillInfos = new Dictionary<int, SkillInfo[]>();

	public SkillInfo[] summonerSkillInfos;

	public ActiveSkillManager()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("Data/SummonerSkills")).text);
		XmlNodeList nodes = doc.GetElementsByTagName("Skill");
		summonerSkillInfos = new SkillInfo[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			summonerSkillInfos[i] = new SkillInfo();
			summonerSkillInfos[i].Id = int.Parse(nodes[i].Attributes["Id"].Value);
			summonerSkillInfos[i].IconId = int.Parse(nodes[i].Attributes["IconId"].Value);
			summonerSkillInfos[i].Name = nodes[i].Attributes["Name"].Value;
			summonerSkillInfos[i].Description = nodes[i].Attributes["Description"].Value;
		}
	}

	/// <summary>
	/// A new skill table of activeSkillNumber skills follows.
	/// </summary>
	public void SetLength(int activeSkillNumber)
	{
		m_activeSkills = new Dictionary<int, ActiveSkill>(activeSkillNumber);
		m_lineEffectSkills.Clear();
		m_rangeSkills.Clear();
		m_selfSkills.Clear();
	}

	public void AddActiveSkill(ActiveSkill s, byte type)
	{
		s.ActiveSkillType = type;
		m_activeSkills[s.Id] = s;
		// The skill data carry no cast range, which RangeSkill.GetCastRange reads by level (1..7): the effect range stands for it.
		RangeSkill r = s as RangeSkill;
		if (r != null && r.CastRange == null)
			r.CastRange = new float[] { s.EffectRange, s.EffectRange, s.EffectRange, s.EffectRange, s.EffectRange, s.EffectRange, s.EffectRange };
	}

	public void AddLineEffectSkill(LineEffectSkill s)
	{
		m_lineEffectSkills[s.Id] = s;
	}

	public void AddRangeSkill(RangeSkill s)
	{
		m_rangeSkills[s.Id] = s;
	}

	public void AddSelfSkill(SelfSkill s)
	{
		m_selfSkills[s.Id] = s;
	}

	public ActiveSkill GetActiveSkillBySkillID(int id)
	{
		ActiveSkill s;
		m_activeSkills.TryGetValue(id, out s);
		return s;
	}

	public LineEffectSkill GetLineEffectSkill(short id)
	{
		LineEffectSkill s;
		m_lineEffectSkills.TryGetValue(id, out s);
		return s;
	}

	public RangeSkill GetRangeSkill(short id)
	{
		RangeSkill s;
		m_rangeSkills.TryGetValue(id, out s);
		return s;
	}

	public SelfSkill GetSelfSkill(short id)
	{
		SelfSkill s;
		m_selfSkills.TryGetValue(id, out s);
		return s;
	}

	/// <summary>
	/// The server sends no vertical, track or change-position skills.
	/// </summary>
	public VerticalEffectSkill GetVerticalEffectSkill(short id)
	{
		return null;
	}

	public TrackEffectSkill GetTrackEffectSkill(short id)
	{
		return null;
	}

	public ChangePositionSkill GetChangePositionSkill(short id)
	{
		return null;
	}

	public ActiveSkill GetMyCommonAttackSkill(int career)
	{
		return GetActiveSkillBySkillID(CareerManage.instance.Careers[career].CommonAttackSkillId);
	}

	/// <summary>
	/// The switch state (SkillInfo) of a career's skill slot, made on first use.
	/// </summary>
	public SkillInfo GetSkillInfoByLocalSkillIndex(int slot, int career)
	{
		SkillInfo[] infos;
		if (!m_slotSkillInfos.TryGetValue(career, out infos))
		{
			infos = new SkillInfo[5];
			m_slotSkillInfos.Add(career, infos);
		}
		if (infos[slot] == null)
		{
			infos[slot] = new SkillInfo();
			infos[slot].Id = slot;
		}
		return infos[slot];
	}
}
