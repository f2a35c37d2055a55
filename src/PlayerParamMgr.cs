/*
 * Parses two CSV text assets into lists of PlayerParam and HumanParam at Awake. It then records
 * the minimum and maximum of three derived scores for each list, so that each entry can be rated
 * from 1 to 5. initParam must run before initLevel, which reads the filled lists. CSVReader splits
 * each CSV into a column-by-row grid, which is copied into rows of strings and mapped to one
 * object per row, so an entry's index is its data-row position after the header.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class PlayerParamMgr : ManagerBase<PlayerParamMgr>
{

	#region 変数
	[SerializeField]
	private TextAsset playerParamCSV;
	[SerializeField]
	private TextAsset humanParamCSV;

	private List<PlayerParam> playerParamList;
	private List<HumanParam> humanParamList;

	#region レベル計算に使用
	private LevelData playerSpeedLD = new LevelData();
	private LevelData playerHandlingLD = new LevelData();
	private LevelData playerRidingLD = new LevelData();

	private LevelData humanSpeedLD = new LevelData();
	private LevelData humanHandlingLD = new LevelData();
	private LevelData humanRidingLD = new LevelData();
	#endregion
	#endregion

	protected override void Awake()
	{
		base.Awake();
		initParam();
		initLevel();
	}


	#region CSV初期化
	/// <summary>
	/// The lists keep CSV row order. The asset references are then nulled, so this can run only
	/// once per instance.
	/// </summary>
	private void initParam()
	{
		var playerParamGrid = ReadPlayerParam(playerParamCSV.text);
		var humanParamGrid = ReadPlayerParam(humanParamCSV.text);


		playerParamList = new List<PlayerParam>();
		for (int ix = 0; ix < playerParamGrid.Count; ix++)
		{
			playerParamList.Add(GetPlayerParamFromGrid(playerParamGrid, ix));
		}

		humanParamList = new List<HumanParam>();
		for (int ix = 0; ix < humanParamGrid.Count; ix++)
		{
			humanParamList.Add(GetHumanParamFromGrid(humanParamGrid, ix));
		}

		playerParamCSV = null;
		humanParamCSV = null;
	}

	#region CSV読み込み
	//引数は読み取りたいcsvファイル データはリストで渡す
	List<List<string>> ReadPlayerParam(string csvString)
	{
		// The grid is indexed [column, row], and row 0 is skipped as a header. Both loops stop
		// before the GetUpperBound index, so with GetUpperBound(1) == 4 only rows 1 to 3 are
		// copied.
		var grid = CSVReader.SplitCsvGrid(csvString);

		var lines = new List<List<string>>();
		//余分な行を飛ばす 一行目
		for (int y = 1; y < grid.GetUpperBound(1); y++)
		{
			var rowData = new List<string>();
			for (int x = 0; x < grid.GetUpperBound(0); x++)
			{
				rowData.Add(grid[x, y]);


			}

			//リストに追加
			lines.Add(rowData);

		}
		return lines;

	}
	#endregion

	/// <summary>
	/// Column order: 0 name (trimmed), 1 forwardPower, 2 maxSpeed, 3 tiltTorque, 4 bikeWeight, 5
	/// purchaseProductID (untrimmed). The invariant culture makes a dot the decimal separator
	/// whatever the device locale, and a malformed number throws FormatException.
	/// </summary>
	private PlayerParam GetPlayerParamFromGrid(List<List<string>> grid, int index)
	{
		var param = new PlayerParam();
		var data = grid[index];
		param.name = data[0].Trim();
		param.forwardPower = float.Parse(data[1], CultureInfo.InvariantCulture);
		param.maxSpeed = float.Parse(data[2], CultureInfo.InvariantCulture);
		param.tiltTorque = float.Parse(data[3], CultureInfo.InvariantCulture);
		param.bikeWeight = float.Parse(data[4], CultureInfo.InvariantCulture);
		param.purchaseProductID = data[5];
		return param;
	}

	/// <summary>
	/// Follows the same scheme with columns name, sidePower, handGripForce, handGripTorque,
	/// stabilizerTorque and playerWeight, then purchaseProductID at column 6.
	/// </summary>
	private HumanParam GetHumanParamFromGrid(List<List<string>> grid, int index)
	{
		var param = new HumanParam();
		var data = grid[index];
		param.name = data[0].Trim();
		param.sidePower = float.Parse(data[1], CultureInfo.InvariantCulture);
		param.handGripForce = float.Parse(data[2], CultureInfo.InvariantCulture);
		param.handGripTorque = float.Parse(data[3], CultureInfo.InvariantCulture);
		param.stabilizerTorque = float.Parse(data[4], CultureInfo.InvariantCulture);
		param.playerWeight = float.Parse(data[5], CultureInfo.InvariantCulture);
		param.purchaseProductID = data[6];
		return param;
	}
	#endregion

	#region getter
	public int GetPlayerParamCount()
	{
		return playerParamList.Count;
	}
	public int GetHumanParamCount()
	{
		return humanParamList.Count;
	}
	public PlayerParam GetPlayerParam(int index)
	{
		return playerParamList[index];
	}
	public HumanParam GetHumanParam(int index)
	{
		return humanParamList[index];
	}
	#endregion

	#region レベル初期化
	/// <summary>
	/// The ranges are relative to the entries of the same CSV. Min and Max throw
	/// InvalidOperationException on an empty list, so each CSV needs at least one data row.
	/// </summary>
	private void initLevel()
	{

		#region 最大・最小値を取得
		playerSpeedLD.min = playerParamList.Min(param => param.speedLevelData);
		playerSpeedLD.max = playerParamList.Max(param => param.speedLevelData);
		playerHandlingLD.min = playerParamList.Min(param => param.handlingLevelData);
		playerHandlingLD.max = playerParamList.Max(param => param.handlingLevelData);
		playerRidingLD.min = playerParamList.Min(param => param.ridingLevelData);
		playerRidingLD.max = playerParamList.Max(param => param.ridingLevelData);

		humanSpeedLD.min = humanParamList.Min(param => param.speedLevelData);
		humanSpeedLD.max = humanParamList.Max(param => param.speedLevelData);
		humanHandlingLD.min = humanParamList.Min(param => param.handlingLevelData);
		humanHandlingLD.max = humanParamList.Max(param => param.handlingLevelData);
		humanRidingLD.min = humanParamList.Min(param => param.ridingLevelData);
		humanRidingLD.max = humanParamList.Max(param => param.ridingLevelData);
		#endregion
	}

	/// <summary>
	/// Rates each score of the entry against its own list's range. An index outside 0..Count-1
	/// throws from the List indexer.
	/// </summary>
	public LevelInfo GetPlayerLevelInfo(int index)
	{
		var param = GetPlayerParam(index);

		var level = new LevelInfo()
		{
			SpeedLevel = playerSpeedLD.GetLevel(param.speedLevelData),
			HandlingLevel = playerHandlingLD.GetLevel(param.handlingLevelData),
			RidingLevel = playerRidingLD.GetLevel(param.ridingLevelData)
		};
		return level;
	}
	public LevelInfo GetHumanLevelInfo(int index)
	{
		var param = GetHumanParam(index);

		var level = new LevelInfo()
		{
			SpeedLevel = humanSpeedLD.GetLevel(param.speedLevelData),
			HandlingLevel = humanHandlingLD.GetLevel(param.handlingLevelData),
			RidingLevel = humanRidingLD.GetLevel(param.ridingLevelData)
		};
		return level;
	}



	#endregion
}

/// <summary>
/// The three LevelData properties are the scores that LevelData rates: maxSpeed plus forwardPower,
/// tiltTorque, and bikeWeight.
/// </summary>
public class PlayerParam
{
	public string name;
	public float forwardPower;
	public float maxSpeed;
	//最高速度
	public float tiltTorque;//回転速度
	public float bikeWeight;//質量
	public string purchaseProductID;
	public float speedLevelData { get { return maxSpeed + forwardPower; } }
	public float handlingLevelData { get { return tiltTorque; } }
	public float ridingLevelData { get { return bikeWeight; } }
}
public class HumanParam
{
	public string name;
	public float sidePower;
	public float handGripForce;
	public float handGripTorque;
	public float stabilizerTorque;
	public float playerWeight;
	public string purchaseProductID;

	/// <summary>
	/// The scores are playerWeight for speed, sidePower plus stabilizerTorque for handling, and
	/// handGripForce plus handGripTorque for riding.
	/// </summary>
	public float speedLevelData { get { return playerWeight; } }
	public float handlingLevelData { get { return sidePower + stabilizerTorque; } }
	public float ridingLevelData { get { return handGripForce + handGripTorque; } }
}

/// <summary>
/// Splits [min, max] into five equal steps. Example: min 10 and max 20 give levelStep 2; then 15
/// gives (int)(5 / 2) + 1 = 3, 10 gives 1, and 20 gives 6, which is clamped to 5.
/// </summary>
class LevelData
{

	public float min;
	public float max;

	public float levelStep { get { return ((max - min) / 5); } }

	public int GetLevel(float num)
	{

		return Mathf.Clamp((int)((num - min) / levelStep) + 1, 1, 5);
	}
}
public class LevelInfo
{
	public int SpeedLevel;
	public int HandlingLevel;
	public int RidingLevel;
}
