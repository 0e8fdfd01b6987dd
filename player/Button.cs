// The player's tap target, put where Unity's UI button would have been: `tap <method>` calls method on target.
using UnityEngine;

public class Button : MonoBehaviour
{
	public MonoBehaviour target;   // public, so that Instantiate points it at the copy
	public string method;
}
