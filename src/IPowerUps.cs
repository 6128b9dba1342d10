/*
 * Delegate raised with the GameObject that was collected.
 */
using UnityEngine;

public delegate void OnItemCollectedEvent(GameObject obj);
