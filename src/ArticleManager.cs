/*
 * Loads the article catalog from the XML that AssetsManage.GetArticles returns and keeps it in a
 * dictionary keyed by article Id. Rows whose ArticleType equals EQUIPABLE become Equipment and all
 * other rows become plain Article. A lookup that misses sends a query for that id to the game
 * server and returns null. AddArticle and AddEquipment add articles sent later into both
 * AssetsManage and the dictionary. A separate bag item array is stored by SetItems and drawn into
 * the bag panel's slots by ShowBag, so SetItems must run before SetItem or ShowBag.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class ArticleManager
{

	private Dictionary<int,Article> m_articleDic = new Dictionary<int,Article> ();

	/// <summary>
	/// Bag contents indexed by cell; this stays null until SetItems runs, so SetItem and ShowBag
	/// throw before then.
	/// </summary>
	private Item[] items;

	

	public ArticleManager() {
		XmlDocument xmldoc = AssetsManage.GetArticles ();
		if(xmldoc == null) return;
		// Index 1 skips the document's first child node, and each child of the element found there
		// is read as one article record.
		XmlNode node = xmldoc.ChildNodes[1];
		XmlNodeList articleLists = node.ChildNodes;
		int totalArticles = articleLists.Count;
		for (int i = 0; i < totalArticles; i++) {
			XmlNode articleNode= articleLists[i];
			// Every attribute read below must be present, because a missing one makes
			// Attributes[...] null and .Value throws, which stops the rest of the load.
			// Non-numeric or out-of-range text makes Parse throw in the same way.
			int articleType = byte.Parse(articleNode.Attributes ["ArticleType"].Value);
			if (articleType == Article.EQUIPABLE) {
				Equipment equipment = new Equipment ();
				equipment.Id = int.Parse (articleNode.Attributes ["Id"].Value);
				equipment.Icon = short.Parse (articleNode.Attributes ["Icon"].Value);
				equipment.Otype = byte.Parse (articleNode.Attributes ["Otype"].Value);
				equipment.Material = byte.Parse (articleNode.Attributes ["Material"].Value);
				// The name comes from the element's inner text, while every other field comes from
				// an attribute.
				equipment.Name = articleNode.InnerText;
				equipment.Description = articleNode.Attributes ["Description"].Value;
				equipment.SellPrice = int.Parse (articleNode.Attributes ["SellPrice"].Value);
				equipment.ArticleType = byte.Parse (articleNode.Attributes ["ArticleType"].Value);
				equipment.ColorType = byte.Parse (articleNode.Attributes ["ColorType"].Value);
				equipment.DropType = byte.Parse (articleNode.Attributes ["DropType"].Value);
				equipment.LevelLimit = short.Parse (articleNode.Attributes ["LevelLimit"].Value);
				equipment.EquipmentType = byte.Parse (articleNode.Attributes ["EquipmentType"].Value);
				equipment.EquipmentCell = int.Parse (articleNode.Attributes ["EquipmentCell"].Value);

				// Dictionary.Add throws on a duplicate Id, so a repeated id in the XML ends the
				// load at that row.
				m_articleDic.Add (equipment.Id, equipment);
			} else {
				Article article = new Article ();
				article.Id = int.Parse (articleNode.Attributes ["Id"].Value);
				article.Icon = short.Parse (articleNode.Attributes ["Icon"].Value);
				article.Otype = byte.Parse (articleNode.Attributes ["Otype"].Value);
				article.Material = byte.Parse (articleNode.Attributes ["Material"].Value);
				article.Name = articleNode.InnerText;
				article.Description = articleNode.Attributes ["Description"].Value;
				article.SellPrice = int.Parse (articleNode.Attributes ["SellPrice"].Value);
				article.ArticleType = byte.Parse (articleNode.Attributes ["ArticleType"].Value);
				article.ColorType = byte.Parse (articleNode.Attributes ["ColorType"].Value);

				m_articleDic.Add(article.Id, article);
			}
		}
	}


		/// <summary>
		/// Returns null both for -1 and for an unknown id. A miss sends a new query on every call,
		/// even for the same id, so callers must cope with null until the article is added.
		/// </summary>
		public Article GetItemByArticleId (int articleId)
		{
			if (articleId == -1) {//空格为-1
				return null;
			}
			if (m_articleDic.ContainsKey (articleId)) {
				return m_articleDic [articleId];
			} else {
                GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_QUERY_ARTICLE_REQ(articleId), false);
				return null;
			}
		}

		/// <summary>
		/// Duplicate ids are ignored, which keeps the existing entry and skips saving it to
		/// AssetsManage again.
		/// </summary>
		public void AddArticle (Article article) {
			Debug.Log("------------------------------AddArticle-----------------------");
			if (!m_articleDic.ContainsKey (article.Id)) {
				AssetsManage.AddArticle (article);
				m_articleDic.Add (article.Id, article);
			}
		}


		/// <summary>
		/// There is no bounds check, so cellIndex must be within the array passed to SetItems.
		/// </summary>
		public void SetItem (int cellIndex, Item item)
		{
			items [cellIndex] = item;
		}

		public void SetItems (Item[] items)
		{
			// Keeps the caller's array reference, not a copy, so later changes the caller makes to
			// it show up here.
			this.items = items;
		}

		public void ShowBag ()
		{
			// The slot list must hold at least as many entries as items, and every item must be
			// non-null.
			int total = items.Length;
			// Cell i is bag slot i; an unknown article's icon follows with its QUERY_ARTICLE_RES.
			List<PackgeItem> slots = GlobalManage.m_globaManage.m_uiModule.Panel<PackgeManage>().m_pageItemList;
			for (int i = 0; i < total; i++) {
				Item item = items [i];
				Article article = GetItemByArticleId (item.ArticleId);
				PackgeItem slot = slots[i];
				slot.m_id = item.ArticleId;
				slot.Num = item.Number;
				// Resetting first keeps a reused slot from still showing a previous icon when the
				// article is not yet known.
				slot.m_foregroundSprite.spriteName = "null";
				if(article != null){			
					// The sprite name is the icon number in decimal, so Icon 1203 selects sprite
					// "1203".
					slot.m_foregroundSprite.spriteName = article.Icon.ToString();
				}
				for (int j = 0; j < item.Inbeds.Length; j++) {
				}
			}
		}

		/// <summary>
		/// Unlike AddArticle, this replaces an existing entry. On that path AssetsManage.AddArticle
		/// is not called, so only the in-memory catalog changes.
		/// </summary>
		public void AddEquipment (Equipment equipment) {
			if (m_articleDic.ContainsKey(equipment.Id)) {
				m_articleDic [equipment.Id] = equipment;
			}
			else {
				AssetsManage.AddArticle (equipment);
				m_articleDic.Add (equipment.Id, equipment);
			}

		}

		public Dictionary<int, Article> GetMyList () {
			// Returns the live dictionary, so changes made by callers alter the catalog itself.
			return m_articleDic;
		}

}
