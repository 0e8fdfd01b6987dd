// Stand-in for the OneSignal push plug-in: only the types its platform interface names.
using UnityEngine;

public class OneSignal : MonoBehaviour
{
	public enum LOG_LEVEL { }

	public delegate void NotificationReceived();
}
