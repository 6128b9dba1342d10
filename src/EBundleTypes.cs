/*
 * Asset bundle kinds; LevelSelectItem uses the UIScenes name as a lookup key.
 */
using UnityEngine;
public enum EBundleTypes {
	UIScenes=0,
	Episode,
	RequiredFiles,
	Levels,	
}
