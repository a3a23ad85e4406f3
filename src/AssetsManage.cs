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
	public static void AddArticle(Article article)
	{
		XmlDocument doc = GetArticles();
		if (doc == null)
		{
			doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			doc.AppendChild(doc.CreateElement("Articles"));
		}
		XmlElement node = doc.CreateElement("Article");
		node.SetAttribute("Id", article.Id.ToString());
		node.SetAttribute("Icon", article.Icon.ToString());
		node.SetAttribute("Otype", article.Otype.ToString());
		node.SetAttribute("Material", article.Material.ToString());
		node.SetAttribute("Description", article.Description);
		node.SetAttribute("SellPrice", article.SellPrice.ToString());
		node.SetAttribute("ArticleType", article.ArticleType.ToString());
		node.SetAttribute("ColorType", article.ColorType.ToString());
		if (article.ArticleType == Article.EQUIPABLE)
		{
			Equipment equipment = article as Equipment ?? new Equipment();
			node.SetAttribute("DropType", equipment.DropType.ToString());
			node.SetAttribute("LevelLimit", equipment.LevelLimit.ToString());
			node.SetAttribute("EquipmentType", equipment.EquipmentType.ToString());
			node.SetAttribute("EquipmentCell", equipment.EquipmentCell.ToString());
		}
		node.InnerText = article.Name;
		doc.ChildNodes[1].AppendChild(node);
		doc.Save(Application.dataPath + ARTICLE_XML);
	}
}
