/// <summary>
/// Object types on the wire: casters, targets, traces and field changes.
/// </summary>
public enum EnumTargetType
{
	OwnRole = 0,
	Monster = 1,
	Building = 2,
	ControllableSummonedMonster = 3,
	UncontrollableSummonedMonster = 5
}
