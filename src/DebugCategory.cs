/*
 * Categories for debug log messages; ALL is pinned to 0 and the rest count up from it.
 */
using UnityEngine;

public enum DebugCategory
{
	ALL=0,
	USER1,
	USER2,
	USER3,
	USER4,
	CRITICAL,
	USER5,
	USER6,
	USER7,
	EVENTS,
}
