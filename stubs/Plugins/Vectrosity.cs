// Stand-in for the Vectrosity plug-in (see README): VectorLine, a plain holder of its points, colours and settings
// with the GameObject the line would be drawn on (nothing is drawn).
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Fill, Weld, None }

	public class VectorLine
	{
		public string name;
		public Vector2[] points2;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public float capLength;
		public Color[] colors;
		public GameObject vectorObject;
		public int maxDrawIndex;

		public VectorLine(string name, Vector2[] points, Color color, Material material, float width)
			: this(name, points, color, material, width, LineType.Discrete) { }

		public VectorLine(string name, Vector2[] points, Color color, Material material, float width, LineType lineType)
			: this(name, points, material, width, lineType, Joins.None) { SetColor(color); }

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType)
			: this(name, points, material, width, lineType, Joins.None) { }

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points2 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			colors = new Color[lineType == LineType.Continuous ? Mathf.Max(0, points.Length - 1) : points.Length / 2];
			for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;
			vectorObject = new GameObject("Vector " + name);
			vectorObject.AddComponent<MeshRenderer>().material = material;
		}

		public void SetColor(Color color) { for (int i = 0; i < colors.Length; i++) colors[i] = color; }

		public void SetColors(Color[] lineColors) { for (int i = 0; i < colors.Length && i < lineColors.Length; i++) colors[i] = lineColors[i]; }

		public void MakeRect(Vector3 topLeft, Vector3 bottomRight)
		{
			points2[0] = new Vector2(topLeft.x, topLeft.y);
			points2[1] = new Vector2(bottomRight.x, topLeft.y);
			points2[2] = new Vector2(bottomRight.x, bottomRight.y);
			points2[3] = new Vector2(topLeft.x, bottomRight.y);
			points2[4] = points2[0];
		}

		/// <summary>
		/// Draws nothing in this stub, unlike Vectrosity, where Draw builds the line's mesh from
		/// its points, colours and width.
		/// </summary>
		public void Draw() { }
	}
}
