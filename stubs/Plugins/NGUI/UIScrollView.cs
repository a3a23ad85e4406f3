// Stand-in for the NGUI plug-in (see README): UIScrollView; no drag input reaches it here, so it is never dragging.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool m_dragging;
	public bool isDragging { get { return m_dragging; } }
}
