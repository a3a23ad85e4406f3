using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The map editor (MyDrawLine) and the battlefield editor (EditorBattleField), in the map-editing
/// scene (--scene editor), on a scratch map whose files are deleted afterwards.
/// </summary>
public class EditorTests
{
	static readonly string XmlDir = Path.Combine(Session.Root, "Assets", "Resources", "Z_temporaryXml");

	static string ScratchMap()
	{
		return "zzEditorTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
	}

	static void Delete(string map)
	{
		File.Delete(Path.Combine(XmlDir, map + ".xml"));
		File.Delete(Path.Combine(XmlDir, map + "BattleField.xml"));
	}

	static int Count(string text, string pattern)
	{
		return Regex.Matches(text, pattern).Count;
	}

	/// <summary>F3 on, clicks, a click on the first point closes (and saves) the outline.</summary>
	static void Polygon(Session s, params int[] xy)
	{
		for (int i = 0; i < xy.Length; i += 2) s.Do("mouse " + xy[i] + " " + xy[i + 1] + " 0");
		s.Do("mouse " + xy[0] + " " + xy[1] + " 0");
		s.Do("wait 0.1");
	}

	[Fact]
	public void MapEditorDrawsPolygonsAndWaypointsDeletesAndSavesTheMapXml()
	{
		string map = ScratchMap(), file = Path.Combine(XmlDir, map + ".xml");
		try
		{
			using (var s = new Session(playerArgs: "--scene editor --map " + map, server: false))
			{
				s.Do("wait 0.3");
				s.Do("key F3");
				s.Do("wait 0.1");
				Polygon(s, 100, 100, 300, 100, 300, 300);
				Assert.Contains("当前碰撞区绘制完成", s.Do("show UIRoot/Des"));
				Polygon(s, 600, 100, 800, 100, 800, 300);
				s.Do("key F3");
				// Waypoints between the two outlines: each sees the other.
				s.Do("mouse 450 500");
				s.Do("key F5");
				s.Do("mouse 450 50");
				s.Do("key F5");
				s.Do("wait 0.1");
				Assert.Equal(2, Count(File.ReadAllText(file), "<neighbor "));
				// A triangle from the three vertices nearest the mouse (the second outline's), saved at once.
				s.Do("mouse 820 150");
				s.Do("key F7");
				s.Do("wait 0.1");
				Assert.Equal(1, Count(File.ReadAllText(file), "isAuto=\"True\""));
				s.Do("key F1");
				s.Do("wait 0.1");
				string xml = File.ReadAllText(file);
				Assert.Equal(3, Count(xml, "<polygon "));
				Assert.Equal(1, Count(xml, "isAuto=\"True\""));
				Assert.Equal(2, Count(xml, "<neighbor "));

				// F4, a box around the first outline, Space: deleted, saved, reloaded.
				s.Do("key F4");
				s.Do("wait 0.1");
				s.Do("mouse 50 50 0 down");
				s.Do("mouse 350 350");
				s.Do("mouse 350 350 0 up");
				s.Do("wait 0.1");
				s.Do("key Space");
				s.Do("wait 0.1");
				string screen = s.Do("show");
				Assert.Contains("删除成功，仍然处于删除碰撞的状态", screen);
				Assert.Equal(2, Count(screen, "\n  waypoint @"));
				xml = File.ReadAllText(file);
				Assert.Equal(2, Count(xml, "<polygon "));
				Assert.Equal(1, Count(xml, "isAuto=\"True\""));
				Assert.DoesNotContain("x=\"-3000\"", xml);
				// Space again, with no new box: nothing more is deleted.
				s.Do("key Space");
				s.Do("wait 0.1");
				Assert.Equal(2, Count(File.ReadAllText(file), "<polygon "));
			}
		}
		finally { Delete(map); }
	}

	[Fact]
	public void MapEditorLinksNoWaypointsThroughAnOutline()
	{
		string map = ScratchMap(), file = Path.Combine(XmlDir, map + ".xml");
		try
		{
			// A slanted triangle across the screen's middle column, between the two waypoints placed there.
			File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<gamemap name=\"" + map + "\"><polygon-list>" +
				"<polygon skillPass=\"false\" isAuto=\"False\"><point x=\"-100\" y=\"-1000\" /><point x=\"100\" y=\"1000\" />" +
				"<point x=\"300\" y=\"1000\" /></polygon></polygon-list><npcObject-list /><monsterObject-list /></gamemap>\n");
			using (var s = new Session(playerArgs: "--scene editor --map " + map, server: false))
			{
				s.Do("wait 0.3");
				s.Do("mouse 640 100");
				s.Do("key F5");
				s.Do("wait 0.1");
				s.Do("mouse 640 620");
				s.Do("key F5");
				s.Do("wait 0.1");
				string xml = File.ReadAllText(file);
				Assert.Equal(2, Count(xml, "<signpost "));
				Assert.Equal(0, Count(xml, "<neighbor "));
			}
		}
		finally { Delete(map); }
	}

	[Fact]
	public void MapEditorCtrlRightClickUndoesTheLastOutlineAndSaves()
	{
		string map = ScratchMap(), file = Path.Combine(XmlDir, map + ".xml");
		try
		{
			using (var s = new Session(playerArgs: "--scene editor --map " + map, server: false))
			{
				s.Do("wait 0.3");
				s.Do("key F3");
				s.Do("wait 0.1");
				Polygon(s, 100, 100, 300, 100, 300, 300);
				Polygon(s, 600, 100, 800, 100, 800, 300);
				Assert.Equal(2, Count(File.ReadAllText(file), "<polygon "));
				s.Do("key LeftControl");
				s.Do("mouse 10 10 1");
				s.Do("wait 0.1");
				string xml = File.ReadAllText(file);
				Assert.Equal(1, Count(xml, "<polygon "));
				Assert.DoesNotContain("x=\"889\"", xml);
			}
		}
		finally { Delete(map); }
	}

	[Fact]
	public void MapEditorWithoutMapNameRefusesToSave()
	{
		using (var s = new Session(playerArgs: "--scene editor --map \"\"", server: false))
		{
			s.Do("wait 0.3");
			string output = s.Do("key F1") + s.Do("wait 0.1");
			Assert.Contains("UnityException: 不能保存，缺少地图副本名字", output);
			Assert.Contains("label=\"保存地图信息\"", s.Do("show UIRoot/Des"));
			Assert.False(File.Exists(Path.Combine(XmlDir, ".xml")));
			// The editor goes on.
			s.Do("key F3");
			s.Do("wait 0.1");
			Assert.Contains("进入画碰撞区状态", s.Do("show UIRoot/Des"));
		}
	}

	[Fact]
	public void BattlefieldEditorReadsSpawnPointsPlacesSpawnPointsAndBattleLines()
	{
		string map = ScratchMap();
		try
		{
			File.WriteAllText(Path.Combine(XmlDir, map + "BattleField.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<battlefieldList>\n" +
				"  <battlefield name=\"Scratch\" desc=\"two camps\" map=\"" + map + "\" type=\"pvp\" gameLevel=\"3\" amountMax=\"10\" levelMin=\"1\"" +
				" levelMax=\"30\" campDescOffense=\"red\" campDescDefence=\"blue\" rule=\"\" energyDeplete=\"5\" reputationOffense=\"r\" reputationDefence=\"b\" />\n" +
				"  <offenseGoal type=\"kill_enemy\" target=\"hero\" amount=\"10\" />\n" +
				"  <defenceGoal type=\"clean_monster\" target=\"dog\" amount=\"20\" />\n" +
				"  <playerBornPoint>\n    <point camp=\"offense\" coordinate=\"1250,800\" />\n    <point camp=\"defence\" coordinate=\"-1250,-800\" />\n  </playerBornPoint>\n" +
				"</battlefieldList>\n");
			using (var s = new Session(playerArgs: "--scene editor --map " + map, server: false))
			{
				s.Do("wait 0.3");
				string screen = s.Do("show");
				Assert.Contains("\n  bornPlacePrefab(Clone) @(12.5,0.1,8)", screen);
				Assert.Contains("\n  bornPlacePrefab(Clone) @(-12.5,0.1,-8)", screen);
				Assert.Contains("label=\"red出生点\"", screen);
				Assert.Contains("label=\"blue出生点\"", screen);
				// The labels sit under the UI root.
				Assert.Equal(2, Count(screen, "\n  lblPrefab\\(Clone\\) @"));

				// F9: a click places a spawn point on the ground under the mouse; a right click leaves the mode.
				s.Do("key F9");
				s.Do("wait 0.1");
				s.Do("mouse 200 200 0");
				s.Do("mouse 200 200 1");
				s.Do("wait 0.1");
				screen = s.Do("show");
				Assert.Equal(3, Count(screen, "\n  bornPlacePrefab\\(Clone\\) @"));
				Assert.Contains("Des @(0,0,0) label=\"空闲状态\"", screen);

				// F10: a new battle line, its first point and the next.
				s.Do("key F10");
				s.Do("wait 0.1");
				s.Do("mouse 100 100 0");
				s.Do("mouse 300 120 0");
				s.Do("wait 0.1");
				screen = s.Do("show");
				Assert.Equal(1, Count(screen, "\nVector Line @"));
				Assert.Contains("label=\"进入画兵线状态，该条兵线有2个点\"", screen);
				Assert.Contains("\n    battleLineFirst @(-30,0,-14.44)", screen);
				Assert.Contains("\n    battleLine @(-18.89,0,-13.33)", screen);
			}
		}
		finally { Delete(map); }
	}
}
