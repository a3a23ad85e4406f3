// Stand-in for the Unity engine (see README): Texture, Texture2D (a size; images are not decoded) and Sprite (a rectangle of a texture with its world-size bounds).
namespace UnityEngine
{
	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		Vector2 m_pivot;
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, m_pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((0.5f - m_pivot.x) * size.x, (0.5f - m_pivot.y) * size.y, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
