/*
 * Keeps a tiled map background under a camera by reusing a fixed grid of tile objects sized to one
 * screen, not one object per map tile. SetLocation must run first: it measures the tile sprite,
 * builds the grid under a persistent parent and sets the map bounds. MyUpdate then moves the grid
 * to follow the camera. Positions are in pixels, at 100 pixels per world unit.
 */
using UnityEngine;

public class DiepMapManager : MonoBehaviour
{
	public GameObject mapTile;
	/// <summary>
	/// Tile height in pixels, from the sprite bounds times 100.
	/// </summary>
	byte tileH;
	GameObject[][] mapTiles = null;
	int mapX, mapY;
	int mapCol, mapRow, screenMapCol, screenMapRow;
	Location m_location;
	bool mapLoaded = false;
	int minX, minY;
	GameObject mapParent;

	float screenWidth, screenHeight;
	Camera m_camera;
	[HideInInspector] public float cameraAspect = 16f / 9f;
	/// <summary>
	/// World-space map bounds, padded by 200 pixels on each side.
	/// </summary>
	public static Vector3 mapMin = Vector3.zero, mapMax = Vector3.zero;
	void Start()
	{
		m_camera = GetComponent<Camera>();
	}

	public void CleanMapParent()
	{
		if (mapParent)
		{
			MainMenu.DestroyAllChildren(mapParent.transform);
			DestroyImmediate(mapParent);
		}
	}
		
	/// <summary>
	/// Maps with the same width and height as the current one keep the existing grid.
	/// </summary>
	public void SetLocation(Location loc)
	{
		//load map only if different location
		if (m_location != null && m_location.mapHeight == loc.mapHeight && m_location.mapWidth == loc.mapWidth)
			return;
		m_location = loc;
		screenHeight = 2000f;
		screenWidth = screenHeight * cameraAspect;

		CleanMapParent();
		mapParent = (GameObject)Instantiate(mapTile);
		mapParent.transform.position = Vector2.one * 100f;
		tileH = (byte)(mapParent.GetComponent<SpriteRenderer>().sprite.bounds.size.y * 100f);
		// Extra columns and rows cover partial tiles at the screen edges.
		screenMapCol = (int)(screenWidth) / tileH + 3;
		screenMapRow = (int)(screenHeight) / tileH + 2;

		mapCol = m_location.mapWidth / tileH;// widht/tile
		mapRow = m_location.mapHeight / tileH;//height/tile
		// Centres the map on the origin: a width of 4000 gives mapX = -2000.
		mapX = -(m_location.mapWidth >> 1);
		mapY = -(m_location.mapHeight >> 1);

		mapMin = new Vector3(mapX - 200, mapY - 200, 0) / 100f;
		mapMax = new Vector3(mapX + m_location.mapWidth + 200, mapY + m_location.mapHeight + 200, 0) / 100f;

		mapTiles = new GameObject[screenMapCol][];
		for (int i = 0; i < mapTiles.Length; i++)
		{
			mapTiles[i] = new GameObject[screenMapRow];
			for (int j = 0; j < mapTiles[i].Length; j++)
			{
				// The first instantiated tile becomes tile 0x0, and an empty object then takes
				// over as the parent.
				if (i == 0 && j == 0)
				{
					mapTiles[i][j] = mapParent;

					mapParent = new GameObject();
					mapParent.transform.position = Vector3.zero;
					mapParent.name = "diepMap";
					DontDestroyOnLoad(mapParent);
					DataEnvironment.m_instance.DiepMap = mapParent;
				} else
					mapTiles[i][j] = (GameObject)Instantiate(mapTile);
				mapTiles[i][j].name = string.Format("tile{0}x{1}", i, j);
				mapTiles[i][j].transform.parent = mapParent.transform;
			}
		}
		mapLoaded = true;
		// -1 never equals a clamped index, so the next MyUpdate places every tile.
		minX = -1;
	}

	public void MyUpdate()
	{
		if (mapLoaded)
		{
			screenHeight = m_camera.orthographicSize * 100f * 2f;
			screenWidth = screenHeight * cameraAspect;
			//min col, row
			int minX = (int)((transform.position.x * 100f - ((int)screenWidth >> 1) - mapX) / tileH);
			int minY = (int)((transform.position.y * 100f - ((int)screenHeight >> 1) - mapY) / tileH);
			minX = Mathf.Clamp(minX, 0, mapCol);
			minY = Mathf.Clamp(minY, 0, mapRow);
			if (minX != this.minX || minY != this.minY)
			{
				this.minX = minX;
				this.minY = minY;
				// Limits the tiles placed to those that stay inside the map's last column.
				int col = Mathf.Min(this.minX + screenMapCol - 1, mapCol) - this.minX + 1;
				int row = Mathf.Min(this.minY + screenMapRow - 1, mapRow) - this.minY + 1;

				for (int i = 0; i < screenMapCol; i++)
				{
					for (int j = 0; j < screenMapRow; j++)
					{
						// Tiles outside col and row are not moved and stay where they were last
						// placed.
						if (i < col && j < row)
						{
							mapTiles[i][j].transform.position = new Vector3((mapX + (minX + i) * tileH), (mapY + (minY + j) * tileH)) / 100f;
						}

					}
				}
			}
		}
	}

	void OnDisable()
	{
		CleanMapParent();
		m_location = null;
		mapLoaded = false;
	}
}
