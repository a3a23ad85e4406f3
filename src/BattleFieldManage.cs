/*
 * Collects battlefield summaries in insertion order. Contains compares by reference here, so two
 * separate but identical instances are both kept.
 */
using System.Collections.Generic;

public class BattleFieldManage
{
    private List<BattleFieldSimpleInfo> battlefieldInfos;

    public BattleFieldManage()
    {
        battlefieldInfos = new List<BattleFieldSimpleInfo>();
    }
    public void AddBattleField(BattleFieldSimpleInfo bs)
    {
        if (!battlefieldInfos.Contains(bs))
        {
            battlefieldInfos.Add(bs);
        }
    }

    public List<BattleFieldSimpleInfo> GetBattleFieldInfos()
    {
        // Returns the live list rather than a copy.
        return battlefieldInfos;
    }
}
