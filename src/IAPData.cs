/*
 * Holds one in-app purchase product parsed from a comma-separated row. Its columns are, in order:
 * id, sprite name, name, description, target type, amount, store product id and cost. The cost,
 * cost value and currency codes are writable, so store data can replace them after loading.
 */
using UnityEngine;

public class IAPData : iData
{
    string spriteName;
    string name;
    string desc;
    IAP_TARGET_TYPE type;
    int value;
    string appID;
    string cost;
    /// <summary>
    /// Not set by the constructor, so it stays 0 until CostValue is assigned.
    /// </summary>
    decimal costValue;
    /// <summary>
    /// Default used until a store sets a real currency code.
    /// </summary>
    string currencyCode = "USD";
    string currencyCode_forIOS = "USD";

    /// <summary>
    /// The row must have at least eight comma-separated fields, otherwise indexing temp throws. A
    /// non-integer in column 5 makes int.Parse throw.
    /// </summary>
    public IAPData(string data)
    {
        string[] temp = data.Split(',');


        id = temp[0];
        spriteName = temp[1];
        name = temp[2];
        desc = temp[3];

        string strType = temp[4];
        // IsDefined with a string matches enum member names exactly, including case. Any other
        // text, such as "gem", falls back to GEM.
        if (System.Enum.IsDefined(typeof(IAP_TARGET_TYPE), strType))
        {
            type = (IAP_TARGET_TYPE)System.Enum.Parse(typeof(IAP_TARGET_TYPE), strType);
        }
        else
        {
            type = IAP_TARGET_TYPE.GEM;
        }

        value = int.Parse(temp[5]);

        appID = temp[6];
        // This is the display price text from the table, which the Cost setter can later
        // overwrite.
        cost = temp[7];
    }

    public string SpriteName
    {
        get
        {
            return spriteName;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string Desc
    {
        get
        {
            return desc;
        }
    }

    public IAP_TARGET_TYPE Type
    {
        get
        {
            return type;
        }
    }

    public int Value
    {
        get
        {
            return value;
        }
    }

    public string AppID
    {
        get
        {
            return appID;
        }
    }

    public string Cost
    {
        get
        {
            return cost;
        }

        set
        {
            cost = value;
        }
    }

    public decimal CostValue
    {
        get
        {
            return costValue;
        }

        set
        {
            costValue = value;
        }
    }

    public string CurrencyCode
    {
        get
        {
            return currencyCode;
        }

        set
        {
            currencyCode = value;
        }
    }

    public string CurrencyCode_forIOS
    {
        get
        {
            return currencyCode_forIOS;
        }

        set
        {
            currencyCode_forIOS = value;
        }
    }
}
