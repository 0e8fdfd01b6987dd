/*
 * Game request kinds are numbered from one, so zero names no member.
 */
using UnityEngine;

public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}
