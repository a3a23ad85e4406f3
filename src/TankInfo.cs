using UnityEngine;

/// <summary>
/// On each tank-face child: its base scale (multiplied by the level scale) and the extra camera zoom it gives.
/// </summary>
public class TankInfo : MonoBehaviour
{
	public Vector3 initSize = Vector3.one;
	public float addView;
}
