/*
 * Stores the Korean and English strings for one text id and offers static lookups by language. A
 * lookup returns "UNDEFINED" when the id or the requested language entry is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextData : iData {
    protected Dictionary<TEXT_LOCAL_TYPE,string> textTable = new Dictionary<TEXT_LOCAL_TYPE, string>();

    public TextData(string id,string kr,string en){
        this.id = id.Trim();
        this.textTable[TEXT_LOCAL_TYPE.KO_KR] = kr;
        this.textTable[TEXT_LOCAL_TYPE.EN_US] = en;
    }


    /// <summary>
    /// Reads the user's language on every access, so a language change applies to the next lookup
    /// without any cached state.
    /// </summary>
    public static TEXT_LOCAL_TYPE CurrentType {
        get {
            return UserData.Shared.Language;
        }
    }

    public static event VoidDelegate OnChangedTextLocale;


    public static string GetCurrentLocaleText(string id){
        return GetText(CurrentType,id);
    }

    public static string GetText(TEXT_LOCAL_TYPE local,string id){
        // Looks the id up in the shared GameData store; a null result and a missing language key
        // both end in the same fallback.
        TextData data = GameData.Shared.GetData<TextData>(id);
        if(data != null){
            if(data.textTable.ContainsKey(local))
                return data.textTable[local];
        }

        return "UNDEFINED";
    }
}
