/*
 * Parses one comma-separated upgrade row: id, sprite name, name, description, a list of per-level
 * values and a cost.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class UpgradeData : iData {
    private string spriteName;
    private string name;
    private string desc;
    private int cost;
    private List<float> valueList = new List<float>();

    public UpgradeData(string data) {
        string[] dataSplit = data.Split(',');
        id = dataSplit[0];
        spriteName = dataSplit[1];
        name = dataSplit[2];
        desc = dataSplit[3];
        // The fifth column is split on '|', so "1|1.5|2" becomes [1, 1.5, 2]. An empty column
        // yields one empty string, which makes float.Parse throw FormatException.
        string[] values = dataSplit[4].Split('|');
        valueList.Clear();
        foreach (string v in values) {
            valueList.Add(float.Parse(v, CultureInfo.InvariantCulture));
        }
        // Unlike the values, the cost is parsed with the current culture.
        cost = int.Parse(dataSplit[5]);

    }

    public string SpriteName {
        get {
            return this.spriteName;
        }
    }

    public string Name {
        get {
            return this.name;
        }
    }

    public string Desc {
        get {
            return desc;
        }
    }

    /// <summary>
    /// The internal list itself is returned, so any change a caller makes alters this upgrade's
    /// data.
    /// </summary>
    public List<float> ValueList {
        get {
            return valueList;
        }
    }

    public int Cost {
        get {
            return cost;
        }
    }
}
