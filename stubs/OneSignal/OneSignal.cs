// Stand-in for the OneSignal push plug-in: only the types its platform interface names.
using UnityEngine;

public class OneSignal : MonoBehaviour
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }

	public delegate void NotificationReceived();
}
