using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The backpack and the equipment panel, filled as they open, and the way on from them.</summary>
public class ItemsTests
{
	const string Bag = "UIRoot/PackgeManage";

	[Fact]
	public void Backpack()
	{
		string catalogue = Path.Combine(Session.Root, "Assets/Resources/Data/Articles.xml");
		byte[] saved = File.ReadAllBytes(catalogue);
		try
		{
			using (var s = new Session())
			{
				s.LogIn();
				s.Do("click UIRoot/TPopPanel/m_BtnSure Confirm");
				s.Do("click UIRoot/StartMenu/m_BtnBag");
				// The bag: Repair Kit x3 and Armor Plate from the catalogue; Gold Bag (4) and Turbo Engine (5) the client
				// does not know: it asks for them, keeps them in its catalogue file and then shows their icons.
				string bag = s.UntilShown(Bag, "item2 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=4\n\\s+num @\\S+ label=\"2\"");
				Assert.Matches("item0 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=1\n\\s+num @\\S+ label=\"3\"", bag);
				Assert.Matches("item3 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=5\n", bag);
				Assert.Contains("QUERY_ARTICLE_REQ", s.ServerOutput);
				string file = File.ReadAllText(catalogue);
				Assert.Contains(">Gold Bag</Article>", file);
				Assert.Contains(">Turbo Engine</Article>", file);
				// An item opens its info box, equipment with its property lines; use and discard close it and change the slots.
				s.Do("click " + Bag + "/item1");
				Assert.Matches("icon @\\S+ sprite=2\n\\s+describe @\\S+ label=\"Adds 5 defence.\"\n\\s+art0 @\\S+ label=\"\\S+ : \\[33CC00\\]10\"", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/item0");
				Assert.Matches("icon @\\S+ sprite=1\n\\s+describe @\\S+ label=\"Restores 200 health.\"", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/menuUse");
				Assert.Contains("is not active", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.UntilShown(Bag + "/item0", "num @\\S+ label=\"2\"");
				s.Do("click " + Bag + "/item2");
				Assert.Contains("label=\"Open it for 100 gold.\"", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/menuDiscard");
				s.UntilShown(Bag + "/item2", "icon @\\S+ sprite=null\n\\s*(> done|$)");
				Assert.DoesNotContain("[Exception]", s.PlayerOutput);
			}
		}
		finally { File.WriteAllBytes(catalogue, saved); }
	}

	[Fact]
	public void Equipment()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/TPopPanel/m_BtnSure Confirm");
			s.Do("click UIRoot/StartMenu/m_BtnEquipment");
			// The table's six cells: the Long Barrel (icon 3) in cell 1, the others empty; cells 6 and 7 untouched.
			string cells = s.UntilShown("UIRoot/EquipmentManage", "eitem1 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=3\n");
			Assert.Matches("eitem0 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=null\n", cells);
			Assert.Matches("eitem7 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=\n", cells);
			Assert.Contains("QUERY_ALL_EQUIPMENT_RES", s.ServerOutput);
			// The start menu stays beside the panel and leads on: to the tasks, and back to the main menu and a battle.
			s.Do("click UIRoot/StartMenu/m_BtnTask");
			Assert.DoesNotContain("is not active", s.Do("show UIRoot/PersonTaskPanelManager"));
			s.Do("click UIRoot/StartMenu/m_BtnPlay");
			s.EnterBattle();
			Assert.DoesNotContain("[Exception]", s.PlayerOutput);
		}
	}
}
