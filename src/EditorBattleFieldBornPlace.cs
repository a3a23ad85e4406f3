/*
 * Marks one born point. Each frame it copies its world X and Z into coordinate and sets its
 * material, label text and label colour from its camp. The label comes from SetUI and is destroyed
 * together with the point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EditorBattleFieldBornPlace : MonoBehaviour 
{
	public EditorConfig.EditorBattleFieldBornPlaceType 阵营;
	public Vector2 coordinate;
	public List<Material> materials;

	private UILabel lblDescription;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		coordinate.x = this.transform.position.x;
		coordinate.y = this.transform.position.z;
		Debug.Log ("x="+this.transform.position.x);
		Debug.Log ("y="+this.transform.position.z);

		// Only DEFENCE shows blue with material 0; OFFENSE and NEUTRAL both show red with material
		// 1. lblDescription must be set through SetUI before the first Update, or these lines
		// throw.
		if (阵营 == EditorConfig.EditorBattleFieldBornPlaceType.DEFENCE)
		{
			this.GetComponent<Renderer> ().material = materials [0];
			lblDescription.text = "blue出生点";
			lblDescription.color = Color.blue;
		}
		else
		{
			this.GetComponent<Renderer> ().material = materials [1];
			lblDescription.text = "red出生点";
			lblDescription.color = Color.red;
		}
	}

	void OnDestroy()
	{
		if (lblDescription != null) GameObject.Destroy(lblDescription.gameObject);
	}

	public void SetUI(UILabel label)
	{
		lblDescription = label;
	}

	public void SetCamp(string value)
	{
		// The value is parsed ignoring case, and an unknown camp name throws.
		阵营 = (EditorConfig.EditorBattleFieldBornPlaceType)Enum.Parse(typeof(EditorConfig.EditorBattleFieldBornPlaceType),value,true);
	}
}
