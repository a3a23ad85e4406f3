/*
 * Colours a battle line's first marker by its camp. Each frame it finds the child named
 * battleLineFirst and sets that child's material from materials: index 0 for offense, 1 for
 * defence and 2 for neutral.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorBattleFieldBattleLine : MonoBehaviour 
{
	public EditorConfig.EditorBattleFieldBornPlaceType camp = EditorConfig.EditorBattleFieldBornPlaceType.OFFENSE;
	public EditorConfig.EditorBattleFieldBattleLineType type = EditorConfig.EditorBattleFieldBattleLineType.NORMAL;
	public bool revivable;
	public int refreshFrequency;
	public List<Material> materials;

	public List<string> monsters = new List<string>();
	public List<Vector2> milestone = new List<Vector2>();

	private Transform firstPoint;

	// Use this for initialization
	void Start () 
	{
		firstPoint = this.transform.FindChild ("battleLineFirst");
	}

	// Update is called once per frame
	void Update()
	{
		// The first marker may be created after Start, so the lookup is retried each frame until
		// it succeeds.
		if(firstPoint == null)
		{
			firstPoint = this.transform.FindChild ("battleLineFirst");
		}

		if (firstPoint != null)
		{
			switch (camp) {
			case EditorConfig.EditorBattleFieldBornPlaceType.OFFENSE:
				// materials must hold three entries to cover every camp.
				firstPoint.GetComponent<Renderer> ().material = materials [0];
				break;
			case EditorConfig.EditorBattleFieldBornPlaceType.DEFENCE:
				firstPoint.GetComponent<Renderer> ().material = materials [1];
				break;
			case EditorConfig.EditorBattleFieldBornPlaceType.NEUTRAL:
				firstPoint.GetComponent<Renderer> ().material = materials [2];
				break;
			default:
				break;
			}
		}
	}
}
