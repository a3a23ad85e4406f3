/*
 * Enums shared by the battlefield editor. XML values are parsed by member name ignoring case, so
 * renaming a member breaks existing files.
 */
using UnityEngine;

public class EditorConfig
{
	public enum EditorBattleFieldType
	{
		PVE,
		PVP,
		GVG
	}
	public enum EditorBattleFieldBornPlaceType
	{
		OFFENSE,
		DEFENCE,
		NEUTRAL
	}
	public enum EditorBattleFieldBattleLineType
	{
		BOSS,
		GUARD,
		NORMAL,
		DOGFACE,
		HERO
	}

	public enum EditorBattleFieldOffenseGoalType
	{
		KILL_BOSS_MONSTER,//击杀boss
		CLEAN_MONSTER,//清怪
		KILL_ENEMY,//击杀对方玩家
		CAPTURE_RESOURCE,//攻占资源点
		CAPTURE_FLAG//获得大旗
	}
}
