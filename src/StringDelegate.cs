/// <summary>
/// Callback type that receives a single string and returns nothing.
/// </summary>
public delegate void StringDelegate(string s);
