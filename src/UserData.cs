/*
 * Keeps the player's saved state in one lazily created shared instance and persists it as a JSON
 * object under the key "USER_DATA" through ObscuredPrefs. LoadData decodes that object and copies
 * each field back by the name captured with GetMemberName, and the GetData overloads supply
 * defaults for missing keys. SaveData builds the same name-keyed table and writes it back.
 * UnlockContents saves at once, but other setters change only memory until SaveData runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Procurios.Public;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData {

    const string kFILE_PATH = "UserData";

    static UserData _shared;
    /// <summary>
    /// Created on first access with field defaults; LoadData must be called to replace them with
    /// stored values.
    /// </summary>
    public static UserData Shared {
        get {
            if (_shared == null) {
                _shared = new UserData();
            }
            return _shared;
        }
    }

    bool bgmOn = true, sfxOn = true;
    public bool BgmOn {
        get {
            return bgmOn;
        }
        set {
            bgmOn = value;
        }
    }
    public bool SfxOn {
        get {
            return sfxOn;
        }
        set {
            sfxOn = value;
        }
    }

    /// <summary>
    /// The ObscuredInt is what the game reads and writes during play. The plain princessCoin is
    /// only a copy used to move the value in and out of JSON in LoadData and SaveData.
    /// </summary>
    ObscuredInt fakePrincessCoin = 0;
    int princessCoin;
    public ObscuredInt PrincessCoin {
        get {
            return fakePrincessCoin;
        }
        set {
            fakePrincessCoin = value;
        }
    }

    ObscuredInt fakeBestScore = 0;
    int bestScore;
    public ObscuredInt BestScore {
        get {
            return fakeBestScore;
        }
        set {
            fakeBestScore = value;
        }
    }

    string bestScoreUnit = string.Empty;
    public string BestScoreUnit {
        get {
            return bestScoreUnit;
        }
        set {
            bestScoreUnit = value;
        }
    }

    /// <summary>
    /// This is the starting hero before any save exists. LoadData sets it to string.Empty if an
    /// existing save lacks the key.
    /// </summary>
    string unitID = "HERO_SWORD_MAN";
    public string UnitID {
        get {
            return unitID;
        }
        set {
            unitID = value;
        }
    }

    /// <summary>
    /// Upgrade values are kept as boxed floats, both when set here and when read back from JSON, so
    /// every read unboxes them as float first. The unlock and tutorial tables are keyed by enum
    /// member names.
    /// </summary>
    Hashtable upgradeTable = new Hashtable();
    Hashtable unlockContentsTable = new Hashtable();

    List<string> ownUnitIDList = new List<string>();
    public List<string> OwnUnitIDList {
        get {
            return ownUnitIDList;
        }
    }

    Hashtable viewTurorialTable = new Hashtable();

    TEXT_LOCAL_TYPE language = TEXT_LOCAL_TYPE.EN_US;
    public TEXT_LOCAL_TYPE Language {
        get {
            return language;
        }
        set {
            language = value;
        }
    }

    bool purchaseAllCharacter;
    public bool PurchaseAllCharacter {
        get {
            return purchaseAllCharacter;
        }
        set {
            purchaseAllCharacter = value;
        }
    }

    bool purchaseDouble;
    public bool PurchaseDouble {
        get {
            return purchaseDouble;
        }
        set {
            purchaseDouble = value;
        }
    }

    int randomCharacterCount;
    public int RandomCharacterCount {
        get {
            return randomCharacterCount;
        }
        set {
            randomCharacterCount = value;
        }
    }

    int playCount;
    public int PlayCount 
    {
        get
        {
            return playCount;
        }
        set
        {
            playCount = value;
        }
    }

    /// <summary>
    /// Buckets playCount for analytics: the exact count below 5, then 5 for counts of 5–9. Above
    /// that, counts are rounded down to tens below 100, hundreds below 1000, thousands below 10000,
    /// and ten-thousands after that, so 347 gives 300 and 23 gives 20.
    /// </summary>
    int RoughPlayCount 
    {
        get
        {
            int count = 0;
            if (playCount < 5)
            {
                count = playCount;
            }
            else if (playCount < 10)
            {
                count = 5;
            }
            else if (playCount < 100)
            {
                count = playCount - (playCount % 10);
            }
            else if (playCount < 1000)
            {
                count = playCount - (playCount % 100);
            }
            else if (playCount < 10000)
            {
                count = playCount - (playCount % 1000);
            }
            else
            {   
                count = playCount - (playCount % 10000);
            }

            return count;
        }
    }

    bool viewReview;
    public bool ViewReview 
    {
        get
        {
            return viewReview;
        }
        set
        {
            viewReview = value;
        }
    }

    /// <summary>
    /// Keys are enum names, so renaming an enum member leaves its old saved entry unread.
    /// </summary>
    public bool IsView(VIEW_TUTORIAL type){
        if(!viewTurorialTable.ContainsKey(type.ToString()))
            return false;
        return (bool)viewTurorialTable[type.ToString()];
    }
    /// <summary>
    /// Marks the tutorial and sends an analytics event carrying the bucketed play count. It does
    /// not save, so the flag persists only if SaveData runs later.
    /// </summary>
    public void ViewTutorial(VIEW_TUTORIAL type){
        if(!viewTurorialTable.ContainsKey(type.ToString())){
            viewTurorialTable.Add(type.ToString(),true);
        }else{
            viewTurorialTable[type.ToString()] = true;
        }

        // The event name joins a fixed prefix with the enum member name, e.g. "Tutorial_" followed
        // by that name.
        string eventKey = string.Format("{0}_{1}", "Tutorial", type);
        UnityAnalysticManager.Shared.CustomEvent(eventKey, new System.Collections.Generic.Dictionary<string, object>() { { "Play Count", string.Format("PlayCount : {0}", RoughPlayCount) } });
    }

    public bool IsUnlock(UNLOCK_CONTENTS type){
        if(!unlockContentsTable.ContainsKey(type.ToString()))
            return false;
        return (bool)unlockContentsTable[type.ToString()];
    }

    /// <summary>
    /// Unlike ViewTutorial, this writes the whole save immediately after logging.
    /// </summary>
    public void UnlockContents(UNLOCK_CONTENTS type){
        if(!unlockContentsTable.ContainsKey(type.ToString())){
            unlockContentsTable.Add(type.ToString(),true);
        }else{
            unlockContentsTable[type.ToString()] = true;
        }

        string eventKey = string.Format("{0}_{1}", "Unlock", type);
        UnityAnalysticManager.Shared.CustomEvent(eventKey, new System.Collections.Generic.Dictionary<string, object>() { { "Play Count", string.Format("PlayCount : {0}", RoughPlayCount) } });

        SaveData();
    }

    /// <summary>
    /// The stored float is unboxed and then truncated, so 2.9 gives 2. A value boxed as any other
    /// type would throw InvalidCastException here.
    /// </summary>
    public int GetUpgradeCount(string id)
    {
        if(!upgradeTable.ContainsKey(id))
            return 0;
           
        return (int)(float)upgradeTable[id];
    }

    public void SetUpgradeCount(string id,float count){
        if(!upgradeTable.ContainsKey(id))
            upgradeTable.Add(id,count);
        else
            upgradeTable[id] = count;
    }

    /// <summary>
    /// The existing entry is unboxed as a float and the sum is stored back as a float, so 1
    /// followed by +1 gives 2.
    /// </summary>
    public void AddUpgradeCount(string id,float add){
        if(!upgradeTable.ContainsKey(id)){
            upgradeTable.Add(id,add);
        }else{
            upgradeTable[id] = (float)upgradeTable[id] + add;
        }
    }

    /// <summary>
    /// When no save exists, only the language and the owned-unit list are set, to Korean if the
    /// system language is Korean and to the single starting hero. Every other field keeps its
    /// current in-memory value.
    /// </summary>
    public void LoadData(){
        string jsonString = ObscuredPrefs.GetString("USER_DATA", string.Empty);
        Hashtable dataTable = null;
        if (string.IsNullOrEmpty(jsonString) == false) {
            // The decoded JSON must be an object; every GetData call below indexes it directly.
            dataTable = JSON.JsonDecode(jsonString) as Hashtable;

            // Each key is the field's own name, so renaming a field changes its saved key and
            // drops the value stored under the old one.
            GetData(dataTable, GetMemberName(() => princessCoin), out princessCoin);
            fakePrincessCoin = princessCoin;

            GetData(dataTable, GetMemberName(() => bestScore), out bestScore);
            fakeBestScore = bestScore;
            GetData(dataTable, GetMemberName(() => bestScoreUnit), out bestScoreUnit);
            GetData(dataTable, GetMemberName(() => unitID), out unitID);
            GetData(dataTable, GetMemberName(() => upgradeTable), out upgradeTable);
            GetData(dataTable, GetMemberName(() => unlockContentsTable), out unlockContentsTable);


            GetData(dataTable, GetMemberName(() => bgmOn), out bgmOn);
            GetData(dataTable, GetMemberName(() => sfxOn), out sfxOn);
            GetData(dataTable, GetMemberName(() => language), out language);

            // The purchase flags and viewReview default to false when absent, while bgmOn and
            // sfxOn use the overload's default of true.
            GetData(dataTable, GetMemberName(() => purchaseAllCharacter), out purchaseAllCharacter, false);
            GetData(dataTable, GetMemberName(() => purchaseDouble), out purchaseDouble, false);
            GetData(dataTable, GetMemberName(() => randomCharacterCount), out randomCharacterCount);
            GetData(dataTable, GetMemberName(() => viewTurorialTable), out viewTurorialTable);

            GetData(dataTable, GetMemberName(() => playCount), out playCount);
            GetData(dataTable, GetMemberName(() => viewReview), out viewReview, false);

            // Each element is cast to string by the foreach, and a missing key leaves the list
            // empty.
            ArrayList unitArrList = dataTable[GetMemberName(()=>ownUnitIDList)] as ArrayList;
            ownUnitIDList.Clear();
            if (unitArrList != null) {
                foreach (string item in unitArrList) {
                    ownUnitIDList.Add(item);
                }
            }
        } else {
            if(Application.systemLanguage == SystemLanguage.Korean){
                language = TEXT_LOCAL_TYPE.KO_KR;
            }

            ownUnitIDList.Clear();
            ownUnitIDList.Add("HERO_SWORD_MAN");
        }
    }

    /// <summary>
    /// Builds a fresh table holding every field on each call and replaces the whole stored object.
    /// The tables are handed to the encoder as they are.
    /// </summary>
    public void SaveData() {
        Hashtable saveData = new Hashtable();

        // Copies the obscured values into plain ints so the encoder receives ordinary numbers.
        princessCoin = fakePrincessCoin;
        saveData.Add(GetMemberName(() => princessCoin), princessCoin);

        bestScore = fakeBestScore;
        saveData.Add(GetMemberName(() => bestScore), bestScore);

        saveData.Add(GetMemberName(() => bestScoreUnit), bestScoreUnit);
        saveData.Add(GetMemberName(() => unitID), unitID);
        saveData.Add(GetMemberName(() => ownUnitIDList), new ArrayList(ownUnitIDList));
        saveData.Add(GetMemberName(() => upgradeTable), upgradeTable);
        saveData.Add(GetMemberName(() => unlockContentsTable), unlockContentsTable);
        saveData.Add(GetMemberName(() => bgmOn), bgmOn);
        saveData.Add(GetMemberName(() => sfxOn), sfxOn);
        // The language is stored by name and parsed back by the TEXT_LOCAL_TYPE overload of
        // GetData.
        saveData.Add(GetMemberName(() => language), language.ToString());
        saveData.Add(GetMemberName(() => purchaseAllCharacter), purchaseAllCharacter);
        saveData.Add(GetMemberName(() => purchaseDouble), purchaseDouble);
        saveData.Add(GetMemberName(() => randomCharacterCount), randomCharacterCount);
        saveData.Add(GetMemberName(() => playCount), playCount);

        saveData.Add(GetMemberName(() => viewTurorialTable), viewTurorialTable);
        saveData.Add(GetMemberName(() => viewReview), viewReview);

        ObscuredPrefs.SetString("USER_DATA", JSON.JsonEncode(saveData));
    }

    /// <summary>
    /// Works only for a lambda whose body is a plain member access such as () =&gt; bestScore; any
    /// other body makes the cast throw InvalidCastException.
    /// </summary>
    private string GetMemberName<T>(Expression<System.Func<T>> memberExpression) {
        MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
        return expressionBody.Member.Name;
    }

    /// <summary>
    /// The value is unboxed as a float before truncation, so a stored 12.0 becomes 12; a missing
    /// key gives 0.
    /// </summary>
    public void GetData(Hashtable data_hash, string id, out int data) {
        object obj_data = data_hash[id];
        if (obj_data == null) {
            data = 0;
            return;
        }
        data = (int)(float)obj_data;
    }

    public void GetData(Hashtable data_hash, string id, out ObscuredInt data) {
        object obj_data = data_hash[id];
        if (obj_data == null) {
            data = 0;
            return;
        }
        data = (int)(float)obj_data;
    }

    public void GetData(Hashtable data_hash, string id, out string data) {
        object obj_data = data_hash[id];
        if (obj_data == null) {
            data = string.Empty;
            return;
        }
        data = (string)obj_data;
    }

    public void GetData(Hashtable data_hash, string id, out float data) {
        object obj_data = data_hash[id];
        if (obj_data == null) {
            data = 0f;
            return;
        }
        data = (float)obj_data;
    }

    /// <summary>
    /// default_value is used only when the key is missing; a stored false is kept.
    /// </summary>
    public void GetData(Hashtable data_hash, string id, out bool data,bool default_value = true) {
        object obj_data = data_hash[id];
        
        if (obj_data == null) {
            data = default_value;
            return;
        }
        data = (bool)obj_data;
    }

    public void GetData(Hashtable data_hash, string id, out Hashtable data) {
        object obj_data = data_hash[id];
        if (obj_data == null) {
            data = new Hashtable();
            return;
        }
        data = (Hashtable)obj_data;
    }

    /// <summary>
    /// A missing key and a name that is not a TEXT_LOCAL_TYPE member both give EN_US.
    /// </summary>
    public void GetData(Hashtable data_hash, string id, out TEXT_LOCAL_TYPE data) {
        object objData = data_hash[id];
        if (objData == null) {
            data = TEXT_LOCAL_TYPE.EN_US;
        } else {
            if(System.Enum.IsDefined(typeof(TEXT_LOCAL_TYPE),(string)objData)){
                data = (TEXT_LOCAL_TYPE)System.Enum.Parse(typeof(TEXT_LOCAL_TYPE),(string)objData);
            }else{
                data = TEXT_LOCAL_TYPE.EN_US;
            }
        }
    }
}
