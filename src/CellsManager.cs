/*
 * Keeps the board's grid of cells: it works out where each slot sits in world space from the
 * screen size and the top bar layout, and it holds the live Cell objects in a row-by-column list
 * where null means empty. Init must run first, because it scales the prefabs and builds both grids
 * that every other instance method indexes. LoadNextLevel first checks for a loss, then generates
 * new cells and shifts every row down. After the move time it adds black holes and worm holes,
 * then saves. SaveProgress and LoadProgress store the grid in PlayerPrefs as JSON, with one list
 * per cell kind, and ResetProgress trims saved rows from a configured row onward.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single shared instance reached through Instance; the private constructor leaves the static field
/// as the only object, so its grids persist across scene loads until Init rebuilds them.
/// </summary>
public class CellsManager
{
	[System.Serializable]
	public class ProgressCells
	{
		public List<CellInfoBlackHole> BlackHoles = new List<CellInfoBlackHole>();
		public List<CellInfoBlock> Blocks = new List<CellInfoBlock>();
		public List<CellInfo> Booms = new List<CellInfo>();
		public List<CellInfo> NewBullets = new List<CellInfo>();
		public List<CellInfo> NewCoins = new List<CellInfo>();
		public List<CellInfoSuperLaser> SuperLaser = new List<CellInfoSuperLaser>();
		public List<CellInfo> WormHoles = new List<CellInfo>();
	}

	/// <summary>
	/// PlayerPrefs key shared by SaveProgress, LoadProgress and ResetProgress for the board
	/// snapshot.
	/// </summary>
	private const string KEY_CELLS = "progress_cells";

	private GameObject prefabCellBlock;
	private GameObject prefabCellNewBullet;
	private GameObject prefabCellSuperLaser;
	private GameObject prefabCellNewCoin;
	private GameObject prefabCellBoom;
	private GameObject prefabCellBlackHole;
	private GameObject prefabCellWormHole;

	/// <summary>
	/// World-space centre of every slot, indexed [row][col] and filled once by Init;
	/// GetCellPosition and GetCellMoveTime read it.
	/// </summary>
	private List<List<Vector3>> cellsPosition;

	/// <summary>
	/// Live occupants indexed [row][col], with null for empty; this same list is handed to the
	/// generators and returned by GetCells, so they change it in place.
	/// </summary>
	private List<List<Cell>> cells;

	static CellsManager instance = new CellsManager();

	private CellsManager()
	{
		
	}

	/// <summary>
	/// Cached result of GetGameAreaMarginAux; 0 means not computed yet, and since the field is
	/// static the value is kept for the rest of the process.
	/// </summary>
	static float groundYAux = 0f;

	public static CellsManager Instance{
		get{ return instance; }
	}

	/// <summary>
	/// Scales the prefab assets themselves, so every later spawn inherits the size; the scale comes
	/// from the block collider's width only, e.g. width 0.9 over collider x 1.5 gives 0.6 on both x
	/// and y.
	/// </summary>
	public void Init(GameObject cellBlockPrefab, GameObject cellNewBulletPrefab, GameObject prefabCellSuperLaser, GameObject prefabCellNewCoin, GameObject prefabCellBoom, GameObject prefabCellBlackHole, GameObject prefabCellWormHole)
	{
		this.prefabCellBlock = cellBlockPrefab;
		this.prefabCellNewBullet = cellNewBulletPrefab;
		this.prefabCellSuperLaser = prefabCellSuperLaser;
		this.prefabCellNewCoin = prefabCellNewCoin;
		this.prefabCellBoom = prefabCellBoom;
		this.prefabCellBlackHole = prefabCellBlackHole;
		this.prefabCellWormHole = prefabCellWormHole;

		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();
		float marginTopArea = GetMarginTop ();
		float width = GetBlockWidth();
		float MarginBottomArea = GetMarginBottom();
		float marginX = GetMarginX();
		Vector3 prefabSize = prefabCellBlock.GetComponent<BoxCollider2D>().size;
		Vector3 cellScale = new Vector3(width / prefabSize.x, width / prefabSize.x, 1);
		cellBlockPrefab.transform.localScale = cellScale;
		prefabCellNewBullet.transform.localScale = cellScale;
		prefabCellSuperLaser.transform.localScale = cellScale;
		prefabCellNewCoin.transform.localScale = cellScale;
		prefabCellBoom.transform.localScale = cellScale;
		prefabCellBlackHole.transform.localScale = cellScale;
		prefabCellWormHole.transform.localScale = cellScale;

		// Each step to the right adds width plus CellMargin, and x is offset by -edge.x so column
		// 0 starts at the left screen edge; y is measured down from the top edge past the top
		// margin, e.g. width 1 and margin 0.1 put column 2 at marginX + 2.8 - edge.x.
		cellsPosition = new List<List<Vector3>>();
		for (int row = 0; row < Configration.CellRow; row++) {
			List<Vector3> rowList = new List<Vector3> ();
			cellsPosition.Add (rowList);
			for (int col = 0; col < Configration.CellCol; col++) {
				Vector3 position = new Vector3(marginX + (col + 1) * Configration.CellMargin + col * width + width / 2 - screenEdgeInWorld.x, screenEdgeInWorld.y - (marginTopArea + (row + 1) * Configration.CellMargin + row * width + width / 2), 0);
				rowList.Add (position);
			}
		}

		// Every slot is pre-filled with null so that indexing [row][col] works before any cell
		// exists.
		cells = new List<List<Cell>>();
		for (int row = 0; row < Configration.CellRow; row++) {
			List<Cell> rowCells = new List<Cell> ();
			cells.Add (rowCells);
			for (int col = 0; col < Configration.CellCol; col++) {
				rowCells.Add (null);
			}
		}
	}

	/// <summary>
	/// No bounds check: an index outside the grid throws from the List indexer.
	/// </summary>
	public Vector3 GetCellPosition(int row, int col)
	{
		return cellsPosition [row] [col];
	}

	public void LoadNextLevel()
	{
		// The loss check runs before any shift, so a block already in row 7 ends the game instead
		// of being pushed further down.
		if (CheckGameOver()) {
			GameManager.Instance.GameOver();

			return;
		}
			
		// New cells are generated before the shift, so they move down and get OnNextLevel together
		// with the rest.
		GenerateNewRow();
		MoveCellsDown();
		//等待块移动完成后再执行下一步 生成一些随机的撞击技能单元，例如黑洞之类的
		GameManager.Instance.delayToExecute(() => {
			CellBlackHole.generateNewCell(prefabCellBlackHole, cells);
			CellWormHole.generateNewCell(prefabCellWormHole, cells);

			if(!GameManager.Instance.IsGameOver()) {
				SaveProgress();
			}
		}, GetCellMoveTime());
	}

	public float GetCellMoveTime()
	{
		//每帧移动时间 = 格子高度/速度
		float timeOfEveryframe = (cellsPosition [0] [0].y - cellsPosition [1] [0].y) / Configration.CellMoveSpeed;

		return timeOfEveryframe;
	}

	/// <summary>
	/// Clears the slot using the cell's own Row and Col, so those must match where the cell sits in
	/// the grid.
	/// </summary>
	public void destroyCell(Cell cell)
	{
		ObjectPool.Instance.Recycle (cell.gameObject);
		cells [cell.Row] [cell.Col] = null;
		Debug.Log ("destroyCell " + cell.Row + " : " + cell.Col);
	}

	/// <summary>
	/// Runs the five per-kind generators in this fixed order on the shared grid; black holes and
	/// worm holes are generated separately, after the move, in LoadNextLevel.
	/// </summary>
	private void GenerateNewRow()
	{
		//Generate Cell to Cells
		CellBlock.generateNewCell(prefabCellBlock, cells);
		CellNewBullet.generateNewCell(prefabCellNewBullet, cells);
		CellSuperLaser.generateNewCell(prefabCellSuperLaser, cells);
		CellNewCoin.generateNewCell(prefabCellNewCoin, cells);
		CellBoom.generateNewCell(prefabCellBoom, cells);
	}

	private bool CheckGameOver()
	{
		// Only a CellBlock in row index 7 ends the game; any other kind there does not, and the
		// `is` test already rejects null.
		for (int col = 0; col < Configration.CellCol; col++) {
			if (cells [7] [col] != null && cells [7] [col] is CellBlock) {
				return true;
			}
		}

		return false;
	}

	private void MoveCellsDown()
	{
		// Walks bottom-up so each row is copied into the one below before that row is overwritten;
		// row 8 occupants are notified but then replaced by row 7's contents.
		for (int row = 8; row >= 0; row--) {
			for (int col = 6; col >= 0; col--) {
				if (cells [row] [col] != null) {
					Debug.Log ("MoveCellsDown" + row + " " + col);
					cells [row] [col].OnNextLevel ();
				}
				// Nulls are copied too, so empty slots move down as well.
				if(row != 8) {
					cells [row + 1] [col] = cells [row] [col];
				}
			}
		}

		// Row 0's contents now also sit in row 1; clearing it stops one Cell from being referenced
		// from two slots.
		for (int col = 0; col < Configration.CellCol; col++) {
			cells [0] [col] = null;
		}
	}

    //获取某一行为空的格子列坐标
	public static List<int> GetEmptyCellIndexsForRow(List<Cell> row)
	{
		// For example, [A, null, B, null] gives [1, 3].
		List<int> emptyCellIndexs = new List<int> ();
		for (int i = 0; i < row.Count; i++) {
			if (row [i] == null) {
				emptyCellIndexs.Add (i);
			}
		}
		return emptyCellIndexs;
	}
    //获取空的格子的格式同cells
	public static List<Vector2> GetAllEmptyCells(List<List<Cell>> cells)
	{
		// Each entry holds x = row and y = col as floats, e.g. an empty slot at row 2, column 5
		// gives (2, 5).
		List<Vector2> emptyCellIndexs = new List<Vector2> ();
		for (int row = 0; row < Configration.CellRow; row++) {
			for (int col = 0; col < Configration.CellCol; col++) {
				if (cells [row] [col] == null) {
					emptyCellIndexs.Add (new Vector2 (row, col));
				}
			}
		}

		return emptyCellIndexs;
	}
    //获取空的格子，并按照行存储
	public static List<List<Vector2>> GetAllEmptyCellsByRow(List<List<Cell>> cells)
	{
		// Rows with no empty slot are skipped, so the outer index is not a row number; read the
		// row from each Vector2's x.
		List<List<Vector2>> emptyCellsByRow = new List<List<Vector2>> ();
		for (int row = 0; row < Configration.CellRow; row++) {
			List<Vector2> emptys = new List<Vector2>();
			for (int col = 0; col < Configration.CellCol; col++) {
				if (cells [row] [col] == null){
					emptys.Add(new Vector2 (row, col));
				}
			}

			if(emptys.Count > 0) {
				emptyCellsByRow.Add (emptys);
			}
		}

		return emptyCellsByRow;
	}

	public List<List<Cell>> GetCells()
	{
		// Returns the live list itself, so changes made by callers act directly on the board.
		return cells;
	}



	/// <summary>
	/// Overwrites the previous snapshot; Row and Col come from each cell's own properties, blocks
	/// and black holes also save their blood, and super lasers save their orientation.
	/// </summary>
	public void SaveProgress()
	{
		ProgressCells progress = new ProgressCells ();

		List<CellInfoBlackHole> blackHoles = progress.BlackHoles;
		List<CellInfoBlock> blocks = progress.Blocks;
		List<CellInfo> booms = progress.Booms;
		List<CellInfo> newBullets = progress.NewBullets;
		List<CellInfo> newCoins = progress.NewCoins;
		List<CellInfoSuperLaser> superLasers = progress.SuperLaser;
		List<CellInfo> wormHoles = progress.WormHoles;

		for (int row = 0; row < Configration.CellRow; row++) {
			for (int col = 0; col < Configration.CellCol; col++) {
				Cell cell = cells [row] [col];
				if(cell != null) {
					if(cell is CellBlackHole) {
						CellInfoBlackHole info = new CellInfoBlackHole();
						info.Row = (cell as CellBlackHole).Row;
						info.Col = (cell as CellBlackHole).Col;
						info.Blood = (cell as CellBlackHole).GetBlood();
						blackHoles.Add(info);
					}

					if(cell is CellBlock) {
						CellInfoBlock info = new CellInfoBlock();
						info.Row = (cell as CellBlock).Row;
						info.Col = (cell as CellBlock).Col;
						info.Blood = (cell as CellBlock).GetBlood();
						blocks.Add(info);
					}

					if(cell is CellBoom) {
						CellInfo info = new CellInfo();
						info.Row = (cell as CellBoom).Row;
						info.Col = (cell as CellBoom).Col;
						booms.Add(info);
					}

					if(cell is CellNewBullet) {
						CellInfo info = new CellInfo();
						info.Row = (cell as CellNewBullet).Row;
						info.Col = (cell as CellNewBullet).Col;
						newBullets.Add(info);
					}

					if(cell is CellNewCoin) {
						CellInfo info = new CellInfo();
						info.Row = (cell as CellNewCoin).Row;
						info.Col = (cell as CellNewCoin).Col;
						newCoins.Add(info);
					}

					if(cell is CellSuperLaser) {
						CellInfoSuperLaser info = new CellInfoSuperLaser();
						info.Row = (cell as CellSuperLaser).Row;
						info.Col = (cell as CellSuperLaser).Col;
						info.IsHorizontal = (cell as CellSuperLaser).IsHorizontal();
						superLasers.Add(info);
					}

					if(cell is CellWormHole) {
						CellInfo info = new CellInfo();
						info.Row = (cell as CellWormHole).Row;
						info.Col = (cell as CellWormHole).Col;
						wormHoles.Add(info);
					}
				}
			}
		}

		string progressJson = JsonUtility.ToJson (progress);
		PlayerPrefs.SetString (KEY_CELLS, progressJson);
	}

	public void LoadProgress()
	{
		// An empty string means nothing was saved, so the grid is left as Init built it.
		var progressJson = PlayerPrefs.GetString (KEY_CELLS, string.Empty);
		if (progressJson.Length == 0) {
			return;
		}

		var progress = JsonUtility.FromJson<ProgressCells> (progressJson);

		List<CellInfoBlackHole> blackHoles = progress.BlackHoles;
		List<CellInfoBlock> blocks = progress.Blocks;
		List<CellInfo> booms = progress.Booms;
		List<CellInfo> newBullets = progress.NewBullets;
		List<CellInfo> newCoins = progress.NewCoins;
		List<CellInfoSuperLaser> superLaser = progress.SuperLaser;
		List<CellInfo> wormHoles = progress.WormHoles;

		// Each saved entry is spawned from the pool at its slot's position, initialised with its
		// saved state and written into the grid; Init must have run first.
		for (int i = 0; i < blackHoles.Count; i++) {
			var blackHole = blackHoles[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellBlackHole, CellsManager.Instance.GetCellPosition(blackHole.Row, blackHole.Col), Quaternion.identity);
			CellBlackHole cell = go.GetComponent<CellBlackHole>();
			//cell load from blood
			cell.Init(blackHole.Row, blackHole.Col, blackHole.Blood);

			cells[blackHole.Row][blackHole.Col] = cell;
		}

		for (int i = 0; i < blocks.Count; i++) {
			var block = blocks[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellBlock, CellsManager.Instance.GetCellPosition(block.Row, block.Col), Quaternion.identity);
			CellBlock cell = go.GetComponent<CellBlock>();
			cell.Init(block.Row, block.Col, block.Blood);

			cells[block.Row][block.Col] = cell;
		}

		for (int i = 0; i < booms.Count; i++) {
			var boom = booms[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellBoom, CellsManager.Instance.GetCellPosition(boom.Row, boom.Col), Quaternion.identity);
			CellBoom cell = go.GetComponent<CellBoom>();
			cell.Init(boom.Row, boom.Col);

			cells[boom.Row][boom.Col] = cell;
		}

		for (int i = 0; i < newBullets.Count; i++) {
			var newBullet = newBullets[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellNewBullet, CellsManager.Instance.GetCellPosition(newBullet.Row, newBullet.Col), Quaternion.identity);
			CellNewBullet cell = go.GetComponent<CellNewBullet>();
			cell.Init(newBullet.Row, newBullet.Col);

			cells[newBullet.Row][newBullet.Col] = cell;
		}

		for (int i = 0; i < newCoins.Count; i++) {
			var newCoin = newCoins[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellNewCoin, CellsManager.Instance.GetCellPosition(newCoin.Row, newCoin.Col), Quaternion.identity);
			CellNewCoin cell = go.GetComponent<CellNewCoin>();
			cell.Init(newCoin.Row, newCoin.Col);

			cells[newCoin.Row][newCoin.Col] = cell;
		}

		for (int i = 0; i < superLaser.Count; i++) {
			var superLaserInfo = superLaser[i];
			GameObject go = ObjectPool.Instance.Spawn(prefabCellSuperLaser, CellsManager.Instance.GetCellPosition(superLaserInfo.Row, superLaserInfo.Col), Quaternion.identity);
			CellSuperLaser cell = go.GetComponent<CellSuperLaser>();
			cell.Init(superLaserInfo.Row, superLaserInfo.Col, superLaserInfo.IsHorizontal);

			cells[superLaserInfo.Row][superLaserInfo.Col] = cell;
		}

		// Worm holes are restored only as a pair and linked to each other; any other saved count
		// restores none.
		if (wormHoles.Count == 2) {
			var wormHoleA = wormHoles[0];
			GameObject goA = ObjectPool.Instance.Spawn(prefabCellWormHole, CellsManager.Instance.GetCellPosition(wormHoleA.Row, wormHoleA.Col), Quaternion.identity);
			CellWormHole cellA = goA.GetComponent<CellWormHole>();
			cellA.Init(wormHoleA.Row, wormHoleA.Col);

			cells[wormHoleA.Row][wormHoleA.Col] = cellA;

			var wormHoleB = wormHoles[1];
			GameObject goB = ObjectPool.Instance.Spawn(prefabCellWormHole, CellsManager.Instance.GetCellPosition(wormHoleB.Row, wormHoleB.Col), Quaternion.identity);
			CellWormHole cellB = goB.GetComponent<CellWormHole>();
			cellB.Init(wormHoleB.Row, wormHoleB.Col);

			cells[wormHoleB.Row][wormHoleB.Col] = cellB;

			cellA.SetAnotherWormHole(cellB);
			cellB.SetAnotherWormHole(cellA);
		}
	}

	/// <summary>
	/// Rewrites the saved snapshot without any entry whose Row is at or past ContinueRow, e.g.
	/// ContinueRow 5 keeps rows 0 to 4, so the next LoadProgress starts from a cleared lower board.
	/// </summary>
	public void ResetProgress()
	{
		var progressJson = PlayerPrefs.GetString(KEY_CELLS, string.Empty);
		if (progressJson.Length == 0) {
			return;
		}

		var progress = JsonUtility.FromJson<ProgressCells>(progressJson);

		List<CellInfoBlackHole> blackHoles = progress.BlackHoles;
		List<CellInfoBlock> blocks = progress.Blocks;
		List<CellInfo> booms = progress.Booms;
		List<CellInfo> newBullets = progress.NewBullets;
		List<CellInfo> newCoins = progress.NewCoins;
		List<CellInfoSuperLaser> superLaser = progress.SuperLaser;
		List<CellInfo> wormHoles = progress.WormHoles;

		// Walks backward so a removal does not shift the next unchecked element onto the current
		// index.
		for (int i = blackHoles.Count - 1; i >= 0; i--) 
		{
			var blackHole = blackHoles [i];
			if (blackHole.Row >= Configration.ContinueRow) {
				blackHoles.Remove (blackHole);
			}
		}

		for (int i = blocks.Count - 1; i >= 0; i--) 
		{
			var block = blocks [i];
			if (block.Row >= Configration.ContinueRow) {
				blocks.Remove (block);
			}
		}

		for (int i = booms.Count - 1; i >= 0; i--) 
		{
			var boom = booms [i];
			if (boom.Row >= Configration.ContinueRow) {
				booms.Remove (boom);
			}
		}

		for (int i = newBullets.Count - 1; i >= 0; i--) 
		{
			var newBullet = newBullets [i];
			if (newBullet.Row >= Configration.ContinueRow) {
				newBullets.Remove (newBullet);
			}
		}

		for (int i = newCoins.Count - 1; i >= 0; i--) 
		{
			var newCoin = newCoins [i];
			if (newCoin.Row >= Configration.ContinueRow) {
				newCoins.Remove (newCoin);
			}
		}

		for (int i = superLaser.Count - 1; i >= 0; i--) 
		{
			var superLaserInfo = superLaser [i];
			if (superLaserInfo.Row >= Configration.ContinueRow) {
				superLaser.Remove (superLaserInfo);
			}
		}

		// The pair is dropped together if either one is too low, which keeps LoadProgress from
		// ever seeing a single worm hole.
		if (wormHoles.Count == 2) {
			var wormHoleA = wormHoles[0];
			var wormHoleB = wormHoles[1];

			if(wormHoleA.Row >= Configration.ContinueRow || wormHoleB.Row >= Configration.ContinueRow) {
				wormHoles.Remove(wormHoleA);
				wormHoles.Remove(wormHoleB);
			}
		}

		string progressJson2 = JsonUtility.ToJson (progress);
		PlayerPrefs.SetString (KEY_CELLS, progressJson2);
	}

	public static float GetMarginBottom()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();

		// Full world height times the chosen fraction, e.g. edge.y 5 and 0.15 give 1.5.
		float MarginBottomArea = 2 * screenEdgeInWorld.y * GetGameAreaMarginAux ();

		return MarginBottomArea;
	}

	public static float GetMarginX()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();

		// Splits the horizontal space left after 0.8 and CellCol blocks between both sides, e.g.
		// edge.x 3, width 0.7 and 7 columns give (6 - 0.8 - 4.9) / 2 = 0.15.
		float marginX = (2 * screenEdgeInWorld.x - 0.8f- Configration.CellCol * GetBlockWidth())/2;

		return marginX;
	}

	public static float GetMarginTop()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();

		// Looks the panel up by name on every call; if no active object named TopBarPanel exists,
		// GetComponent is called on null and throws.
		var topBarPanel = GameObject.Find ("TopBarPanel");
		var topBarPanelRectTransform = topBarPanel.GetComponent<RectTransform>();

		// The screen fraction above the panel's lower anchor, e.g. anchorMin.y 0.9 and edge.y 5
		// give 0.1 * 10 = 1.0.
		float marginTopArea = (1 - topBarPanelRectTransform.anchorMin.y) * 2 * screenEdgeInWorld.y;

		return marginTopArea;
	}

	public static float GetBlockWidth()
	{
		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();

		float MarginTopArea = GetMarginTop ();

		float MarginBottomArea = GetMarginBottom();

		// One candidate from the height left after the margins and 1, another from the width after
		// 0.8; e.g. edge (3, 5), top 1 and bottom 1.5 give 6.5 and 5.2.
		float widthBy7 = 2 * screenEdgeInWorld.y - MarginTopArea - MarginBottomArea - 1;
		float widthBy9 = 2 * screenEdgeInWorld.x - 0.8f;

		//判断9行时是否需要更窄，否则为7进为准
		if (widthBy7 / widthBy9 < 1.2857143f) {
			return widthBy7 / Configration.CellRow;
		} else {
			return widthBy9 / Configration.CellCol;
		}
	}

	/**
	 * 	辅助计算Cell的排版，分为15%和12%两种排版
	 */ 
	public static float GetGameAreaMarginAux()
	{
		// A cached value is returned at once; the fraction is worked out only on the first call,
		// which needs TopBarPanel to exist.
		if (groundYAux != 0f) {
			return groundYAux;
		}

		Vector3 screenEdgeInWorld = GameInfo.Instance.getScreenEdgeInWorld();

		float groundMargin = 2 * screenEdgeInWorld.y * Configration.GroundYAuxMax;
		// MarginBottomArea here holds the height left once the top margin, the ground margin and 1
		// are taken away.
		float MarginBottomArea = 2 * screenEdgeInWorld.y - GetMarginTop () - groundMargin - 1;

		float widthBy9 = 2 * screenEdgeInWorld.x - 0.8f;

		//判断9行时是否需要更窄，否则为7进为准
		if (MarginBottomArea / widthBy9 < 1.2857143f) {
			groundMargin = 2 * screenEdgeInWorld.y * Configration.GroundYAuxMin;
			MarginBottomArea = 2 * screenEdgeInWorld.y - GetMarginTop () - groundMargin - 1;

			if (MarginBottomArea / widthBy9 < 1.2857143f) {
				groundYAux = Configration.GroundYAuxMax;
			} else {
				groundYAux = Configration.GroundYAuxMin;
			}
		} else {
			groundYAux = Configration.GroundYAuxMax;
		}

		return groundYAux;
	}
}
