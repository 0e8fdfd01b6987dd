/// <summary>
/// Callback type that receives a single long value and returns nothing.
/// </summary>
public delegate void LongDelegate(long n);
