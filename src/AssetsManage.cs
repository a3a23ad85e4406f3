using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// XML data under Assets/Resources: the effect list, the map files MyDrawLine writes, and the article catalogue.
/// </summary>
public static class AssetsManage
{
	const string EFFECT_XML = "Data/Effects";
	const string MAP_XML = "/Resources/Z_temporaryXml/{0}.xml";
	const string ARTICLE_XML = "/Resources/Data/Articles.xml";

	public static XmlDocument GetEffectResourceXml()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load(EFFECT_XML)).text);
		return doc;
	}

	/// <summary>
	/// An empty document when the map has no file yet.
	/// </summary>
	public static XmlDocument GetMapXml(string mapName)
	{
		XmlDocument doc = new XmlDocument();
		string path = Application.dataPath + string.Format(MAP_XML, mapName);
		if (File.Exists(path))
		{
			doc.Load(path);
		}
		return doc;
	}

	/// <summary>
	/// Null when there is no catalogue file.
	/// </summary>
	public static XmlDocument GetArticles()
	{
		string path = Application.dataPath + ARTICLE_XML;
		if (!File.Exists(path))
		{
			return null;
		}
		XmlDocument doc = new XmlDocument();
		doc.Load(path);
		return doc;
	}

	/// <summary>
	/// Appends the article to the catalogue file in the form ArticleManager reads (name as the inner text).
	/// </summary>
	public static void AddArticle(Article a)
	{
		XmlDocument doc = GetArticles();
		if (doc == null)
		{
			doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			doc.AppendChild(doc.CreateElement("Articles"));
		}
		XmlElement node = doc.CreateElement("Article");
		node.SetAttribute("Id", a.Id.ToString());
		node.SetAttribute("Icon", a.Icon.ToString());
		node.SetAttribute("Otype", a.Otype.ToString());
		node.SetAttribute("Material", a.Material.ToString());
		node.SetAttribute("Description", a.Description);
		node.SetAttribute("SellPrice", a.SellPrice.ToString());
		node.SetAttribute("ArticleType", a.ArticleType.ToString());
		node.SetAttribute("ColorType", a.ColorType.ToString());
		if (a.ArticleType == Article.EQUIPABLE)
		{
			Equipment e = a as Equipment ?? new Equipment();
			node.SetAttribute("DropType", e.DropType.ToString());
			node.SetAttribute("LevelLimit", e.LevelLimit.ToString());
			node.SetAttribute("EquipmentType", e.EquipmentType.ToString());
			node.SetAttribute("EquipmentCell", e.EquipmentCell.ToString());
		}
		node.InnerText = a.Name;
		doc.ChildNodes[1].AppendChild(node);
		doc.Save(Application.dataPath + ARTICLE_XML);
	}
}
