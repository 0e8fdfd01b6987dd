/*
 * Loads every game data table from encrypted text assets under Resources and builds typed lookup
 * tables from them. Each table is decrypted, split into rows on newlines, and each row after the
 * header row is split on commas and turned into one record. Records are stored by record type and
 * then by their id, so callers fetch them with GetData or GetDataArray. The first read of Shared
 * builds everything, and the tables load in a fixed order because waves are attached to stages
 * that must already exist. Stages are also kept in stageList, sorted by priority.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;

public class GameData
{
	#region File Path
	/// <summary>
	/// Asset names, without extension, looked up by FileLoad under the EncryptDataTable folder in
	/// Resources.
	/// </summary>
	protected const string FILENAME_HERO_DATA = "PuzzleRPG - HeroData";
	protected const string FILENAME_STAGE_DATA = "PuzzleRPG - StageData";
	protected const string FILENAME_WAVE_DATA = "PuzzleRPG - WaveData";
	protected const string FILENAME_TEXT = "PuzzleRPG - Text";
	protected const string FILENAME_ITEM = "PuzzleRPG - Item";
	protected const string FILENAME_SPECIAL_BLOCK_DATA = "PuzzleRPG - SpecialBlockData";
    protected const string FILENAME_IAP = "PuzzleRPG - IAP";
    protected const string FILENAME_UPGRADE = "PuzzleRPG - Upgrade";

    #endregion

    protected FileInfo sourceFile;
	protected TextReader reader;
	protected string[] Header;

	/// <summary>
	/// Outer key is the record class, inner key is the record id taken from the row's first column
	/// or the record's own id.
	/// </summary>
	public Dictionary<Type, Dictionary<string, iData>> dataDic = new Dictionary<Type, Dictionary<string, iData>>();

	/// <summary>
	/// Holds the same StageData objects as dataDic, kept in ascending Priority order.
	/// </summary>
	public OrderedList<StageData> stageList = new OrderedList<StageData>();

	private static GameData _shared = null;
	/// <summary>
	/// The first read creates the instance and loads all tables right away, so that first call pays
	/// the whole decrypt and parse cost.
	/// </summary>
	public static GameData Shared
	{
		get 
		{ 
			if (_shared == null)
			{
				_shared = new GameData();
				_shared.SetGameData();
			}

			return _shared; 
		}
	}

	/// <summary>
	/// Returns default(T) and logs an error when no table for T was loaded or the id is not in it.
	/// It never throws for a missing id.
	/// </summary>
	public T GetData<T>(string id)where T : iData
	{
		T t = default(T);

		Type type = typeof(T);
		Dictionary<string, iData> dic = null;
		// Surrounding whitespace is trimmed so a stray space or carriage return in a lookup id
		// still matches. Stored keys are not trimmed.
		id = id.Trim();


		//찾는 타입이 존재하는지 확인
		if (dataDic.TryGetValue(type, out dic) == false)
		{
			Debug.LogError("<" + type.ToString() + "> == null");
			return default(T);
		}

		//찾는 타입에 ID가 존재하는지 확인
		if (dic.ContainsKey(id) == false)
		{
			Debug.LogError("<" + type.ToString() + "> ID : <" + id + "> is empty ");
			return default(T);
		}

		//ID 로 데이터 찾기
		t = (T)dic[id];
		if (t == null)
		{
			Debug.LogError("<" + type.ToString() + "> ID : " + id + "== null");
		}

		return t;
	}

	/// <summary>
	/// Returns null, not an empty list, when no table for T exists. The order of the items follows
	/// Dictionary enumeration, which is not guaranteed to match the row order of the file.
	/// </summary>
	public List<T> GetDataArray<T>()where T : iData
	{
		Type type = typeof(T);
		Dictionary<string, iData> dic = null;


		//찾는 타입이 존재하는지 확인
		if (dataDic.TryGetValue(type, out dic) == false)
		{
			Debug.LogError("<" + type.ToString() + "> == null");
			return null;
		}

        List<T> d = new List<T>();
        foreach(iData data in dic.Values)
        {
            d.Add((T)data);
        }
        return d;
	}

	/// <summary>
	/// Rebuilds dataDic from scratch. Stages must be loaded before waves, because each wave row
	/// looks up its stage through GetData.
	/// </summary>
	public void SetGameData()
	{
		string[] arr;

		//region Hero Data
		dataDic.Clear();

		arr = FileLoad(GameData.FILENAME_HERO_DATA);
		Type type = typeof(HeroData);
		dataDic.Add(typeof(HeroData), new Dictionary<string, iData>());
		// Starts at 1 to skip the header row.
		for (int i = 1; i < arr.Length; i++)
		{
			// This is a plain comma split with no quote handling, so a field value cannot contain
			// a comma.
			string[] arr_Data = arr[i].Split(',');
			// Columns 0 to 3 are strings and columns 4 to 10 are floats. The floats are parsed
			// with the invariant culture, so "1.5" reads the same on a device whose locale uses a
			// decimal comma.
			HeroData data = new HeroData
                (   arr_Data[ 0],   arr_Data[ 1], arr_Data[ 2],    arr_Data[ 3],
                    float.Parse(arr_Data[ 4], CultureInfo.InvariantCulture), float.Parse(arr_Data[ 5], CultureInfo.InvariantCulture), float.Parse(arr_Data[ 6], CultureInfo.InvariantCulture),     float.Parse(arr_Data[ 7], CultureInfo.InvariantCulture),
                    float.Parse(arr_Data[ 8], CultureInfo.InvariantCulture), float.Parse(arr_Data[ 9], CultureInfo.InvariantCulture), float.Parse(arr_Data[10], CultureInfo.InvariantCulture)
			);

			// Dictionary.Add throws on a duplicate id, so every id in a table must be unique.
			dataDic[type].Add(arr_Data[ 0], data);
		}

		//region Stage Data

		arr = FileLoad(GameData.FILENAME_STAGE_DATA);
		type = typeof(StageData);
		dataDic.Add(typeof(StageData), new Dictionary<string, iData>());
		for (int i = 1; i < arr.Length; i++)
		{
			string[] arr_Data = arr[i].Split(',');
			StageData data = new StageData
                (   arr_Data[ 0],
                    int.Parse(arr_Data[ 1]), arr_Data[ 2],     arr_Data[ 3],
                    float.Parse(arr_Data[ 4], CultureInfo.InvariantCulture), float.Parse(arr_Data[ 5], CultureInfo.InvariantCulture), float.Parse(arr_Data[ 6], CultureInfo.InvariantCulture)
			);

			// Inserts the stage after any existing stage of equal priority, so ties keep their
			// file order.
			stageList.Add(data.Priority, data);

			dataDic[type].Add(arr_Data[ 0], data);
		}


		//region Wave Data
		arr = FileLoad(GameData.FILENAME_WAVE_DATA);
		type = typeof(WaveData);
		dataDic.Add(typeof(WaveData), new Dictionary<string, iData>());
		for (int i = 1; i < arr.Length; i++)
		{
			string[] arr_Data = arr[i].Split(',');
			WaveData data = new WaveData
                (   arr_Data[ 0],
                    int.Parse(arr_Data[ 1]), arr_Data[ 2],
                    int.Parse(arr_Data[ 3]), arr_Data[ 4]
			);

			// If the wave names an unknown stage, GetData logs an error and returns null. The wave
			// is then not attached to any stage but is still stored below.
			StageData stage = GetData<StageData>(data.Stage);
			if (stage != null)
			{
				stage.AddWave(data);
			}

			dataDic[type].Add(arr_Data[ 0], data);
		}

		//region TextData

		arr = FileLoad(GameData.FILENAME_TEXT);
		type = typeof(TextData);
		dataDic.Add(typeof(TextData), new Dictionary<string, iData>());
		for (int i = 1; i < arr.Length; i++)
		{
			string[] arr_Data = arr[i].Split(',');
			TextData data = new TextData
				(   arr_Data[ 0], 
				    arr_Data[ 1],
				    arr_Data[ 2]
				);
			
			dataDic[type].Add(arr_Data[ 0], data);
		}

		//region ItemData

		arr = FileLoad(GameData.FILENAME_ITEM);
		type = typeof(ItemData);
		dataDic.Add(typeof(ItemData), new Dictionary<string, iData>());
		for (int i = 1; i < arr.Length; i++)
		{
			// Item, IAP and upgrade rows are parsed by their own record constructors from the raw
			// row, and are keyed by the id each constructor sets.
			ItemData data = new ItemData(arr[i]);
			
			dataDic[type].Add(data.id, data);
		}

		//region SpecialBlockData

		arr = FileLoad(GameData.FILENAME_SPECIAL_BLOCK_DATA);
		type = typeof(SpecialBlockData);
		dataDic.Add(typeof(SpecialBlockData), new Dictionary<string, iData>());
		for (int i = 1; i < arr.Length; i++)
		{
			string[] arr_Data = arr[i].Split(',');
			SpecialBlockData data = new SpecialBlockData(
                                                            arr_Data[0], arr_Data[1],arr_Data[2],
                                                            float.Parse(arr_Data[3], CultureInfo.InvariantCulture),
                                                            float.Parse(arr_Data[4], CultureInfo.InvariantCulture),
                                                            arr_Data[5]
                                                        );
			
			dataDic[type].Add(arr_Data[0], data);
		}

        //region IAPData

        arr = FileLoad(GameData.FILENAME_IAP);
        type = typeof(IAPData);
        dataDic.Add(typeof(IAPData), new Dictionary<string, iData>());
        for (int i = 1; i < arr.Length; i++)
        {
            IAPData data = new IAPData(arr[i]);

            dataDic[type].Add(data.id, data);
        }

        //region UpgradeData

        arr = FileLoad(GameData.FILENAME_UPGRADE);
        type = typeof(UpgradeData);
        dataDic.Add(typeof(UpgradeData), new Dictionary<string, iData>());
        for (int i = 1; i < arr.Length; i++)
        {
            UpgradeData data = new UpgradeData(arr[i]);

            dataDic[type].Add(data.id, data);
        }
    }

	/// <summary>
	/// Returns null and logs when the asset is missing. Otherwise it returns the decrypted text
	/// split on '\n', with the header as element 0.
	/// </summary>
	public string[] FileLoad(string filePath)
	{
		string fileName = "EncryptDataTable/" + filePath;
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		string[] arr;

		if (textAsset == null)
		{
			Debug.Log("File could not be read");
			arr = null;
		}
		else 
		{
			// The asset holds encrypted text, so it must be decrypted before it can be split into
			// rows.
			string str = DataUtil.Decrypt(textAsset.text);
			arr = str.Split('\n');
		}

		return arr;
	}

}
