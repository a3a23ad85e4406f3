// Stand-in for the NGUI plug-in (see README): UITexture, a widget holding the texture it shows (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
