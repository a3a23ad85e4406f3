using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 27 and 28: the backpack and the equipment panel, filled by the server's pushes.</summary>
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
				s.Operator("bag");
				// The bag: Repair Kit x3 and Armor Plate from the catalogue; Gold Bag (4) and Turbo Engine (5) the client
				// does not know: it asks for them, keeps them in its catalogue file and then shows their icons.
				string bag = s.UntilShown(Bag, "item3 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=5\n");
				Assert.Matches("item0 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=1\n\\s+num @\\S+ label=\"3\"", bag);
				Assert.Matches("item2 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=4\n\\s+num @\\S+ label=\"2\"", bag);
				Assert.Contains("QUERY_ARTICLE_REQ", s.ServerOutput);
				string file = File.ReadAllText(catalogue);
				Assert.Contains(">Gold Bag</Article>", file);
				Assert.Contains(">Turbo Engine</Article>", file);
				// An item opens its info box; use and discard send their requests and close it.
				s.Do("click " + Bag + "/item0");
				Assert.Matches("icon @\\S+ sprite=1\n\\s+describe @\\S+ label=\"Restores 200 health.\"", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/menuUse");
				Assert.Contains("is not active", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/item2");
				Assert.Contains("label=\"Open it for 100 gold.\"", s.Do("show " + Bag + "/m_propsInfoBox"));
				s.Do("click " + Bag + "/menuDiscard");
				s.Do("wait 1");
				Assert.Matches("USE_ITEM_REQ[\\s\\S]*DISCARD_ITEM_REQ", s.ServerOutput);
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
			s.Operator("equip");
			// The table's six cells: the Long Barrel (icon 3) in cell 1, the others empty; cells 6 and 7 untouched.
			string cells = s.UntilShown("UIRoot/EquipmentManage", "eitem1 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=3\n");
			Assert.Matches("eitem0 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=null\n", cells);
			Assert.Matches("eitem7 @\\S+\n\\s+bg @\\S+ sprite=\n\\s+icon @\\S+ sprite=\n", cells);
			Assert.Contains("QUERY_ALL_EQUIPMENT_RES", s.ServerOutput);
			Assert.DoesNotContain("[Exception]", s.PlayerOutput);
		}
	}
}
