using UnityEngine;

/// <summary>
/// Base of every data table row; id is the row's key in GameData.
/// </summary>
public class iData
{
	public string id;
}
