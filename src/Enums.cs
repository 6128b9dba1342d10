/*
 * Delegate for custom logic that repositions a parallax element, given the parallax, the element,
 * an amount, the object and its renderer.
 */
using UnityEngine;

public delegate void FreeParallaxElementRepositionLogicFunction(FreeParallax p, FreeParallaxElement element, float amount, GameObject obj, Renderer r);
