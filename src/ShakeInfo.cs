/// <summary>
/// One camera shake entry (Resources/Data/CameraShakes.xml): the effect and hit effect keys to spawn, and the shake itself.
/// </summary>
public class ShakeInfo
{
	public string Effect;
	public string hitEffect;
	public float strength;
	public float duration;
}
