/*
 * Defines a one-float holder and a base class that only flags disposal.
 */
using UnityEngine;

public class TwPropf
{
	public float v;
}

public class Disposable
{
	private bool _disposed;
	
	public bool IsDisposed { get { return _disposed; } }
	
	public virtual void Dispose()
	{
	    _disposed = true;
	}
}
