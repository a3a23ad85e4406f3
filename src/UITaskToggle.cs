using UnityEngine;
/// <summary>
/// 切换标签页脚本。
/// </summary>
public class UITaskToggle : UIToggledObjects
{
	/// <summary>
	/// 标签下标。
	/// </summary>
	public static int toggleIndex=0;
}
