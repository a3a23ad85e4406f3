using System.Xml;
using UnityEngine;

/// <summary>
/// The careers (tanks). The network sends Key, Name, skins, upgrades, Number and UpLevel; the careers file
/// (Resources/Data/Careers.xml) holds, per id, what no message carries: title, description, prices, status and the five skill names and descriptions.
/// </summary>
public class CareerManage
{
	public static CareerManage instance = new CareerManage();

	private XmlNodeList m_careerNodes;
	private Career[] m_careers;

	public Career[] Careers
	{
		get { return m_careers; }
		set
		{
			for (int i = 0; i < value.Length; i++)
			{
				Fill(value[i], i);
			}
			m_careers = value;
		}
	}

	public CareerManage()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("Data/Careers")).text);
		m_careerNodes = doc.GetElementsByTagName("Career");
		Career[] careers = new Career[m_careerNodes.Count];
		for (int i = 0; i < careers.Length; i++)
		{
			careers[i] = new Career();
			careers[i].Key = m_careerNodes[i].Attributes["Key"].Value;
		}
		Careers = careers;
	}

	/// <summary>
	/// Copies the file's data for career id into c; skillNames/skillDescs always get five slots.
	/// </summary>
	private void Fill(Career c, int id)
	{
		c.skillNames = new string[5];
		c.skillDescs = new string[5];
		if (id >= m_careerNodes.Count)
		{
			return;
		}
		XmlNode node = m_careerNodes[id];
		c.Title = node.Attributes["Title"].Value;
		c.Description = node.Attributes["Description"].Value;
		c.GoldPrice = short.Parse(node.Attributes["GoldPrice"].Value);
		c.JadePrice = short.Parse(node.Attributes["JadePrice"].Value);
		c.Status = byte.Parse(node.Attributes["Status"].Value);
		XmlNodeList skills = node.SelectNodes("Skill");
		for (int i = 0; i < skills.Count && i < 5; i++)
		{
			c.skillNames[i] = skills[i].Attributes["Name"].Value;
			c.skillDescs[i] = skills[i].Attributes["Desc"].Value;
		}
	}

	public string GetCareerNameByID(int id)
	{
		return Careers[id].Key;
	}

	/// <summary>
	/// Before a hero pick: free careers can always be picked.
	/// </summary>
	public void StartMatch()
	{
		for (int i = 0; i < m_careers.Length; i++)
		{
			if (m_careers[i].Status == Career.FREE)
			{
				m_careers[i].IsAvailable = true;
			}
		}
	}
}
