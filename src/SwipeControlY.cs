/*
 * Turns vertical drags inside mouseRect into a selection. currentValue is an integer step from 0
 * to maxValue, and smoothValue is a float that follows the pointer during a drag and otherwise
 * eases toward currentValue. Mouse and touch positions are flipped to a top-left origin and passed
 * through the inverse of matrix before hit testing. On release, a flick or a drag that ends away
 * from the current step snaps to the projected step. A short mouse click on the left or right half
 * steps down or up. Setup must run before input is usable.
 */
using UnityEngine;
using System.Collections;

public class SwipeControlY : MonoBehaviour {
	
    public bool debug;
    public bool controlEnabled = true;
	public bool skipAutoSetup;
    private float partFactor = 1f;
    public float partWidth;
    public int startValue;
    public int currentValue;
    public int maxValue;
    public bool allowInput = true;
    public Rect mouseRect;
    public Rect leftEdgeRectForClickSwitch;
    public Rect rightEdgeRectForClickSwitch;
    public bool clickEdgeToSwitch = true;
    private bool touched = false;
    private int mouseStartArea = 0;
    /// <summary>
    /// Per-finger flag, indexed by fingerId, set when that finger began inside mouseRect; only
    /// flagged fingers move the value.
    /// </summary>
    private int[] fingerStartArea = new int[5];
    public float smoothValue;
    private float smoothStartPos;
    private float lastSmoothValue;
    /// <summary>
    /// On release, the projected value must differ from currentValue by more than 0.2 steps to
    /// change the selection.
    /// </summary>
    private float smoothDragOffset = 0.2f;
    /// <summary>
    /// Last five smoothValue samples, newest first; their average gives the flick momentum used on
    /// release.
    /// </summary>
    private float[] prevSmoothValue = new float[5];
    private float realtimeStamp;
    private float yVelocity = 0f;
    public float maxSpeed = 20f;
    private Vector2 mStartPos;
	/// <summary>
	/// Maps GUI space into the space mouseRect is defined in; input goes through its inverse, and
	/// OnGUI draws with it.
	/// </summary>
	public Matrix4x4 matrix = Matrix4x4.identity;
	
	private Vector3 pos;
	private Vector2 tPos;
    
	
	// Use this for initialization
	IEnumerator Start () {
		if (clickEdgeToSwitch && !allowInput) Debug.LogWarning("You have enabled clickEdgeToSwitch, but it will not work because allowInput is disabled!", this);
		// The delay runs in scaled time, so Setup does not run while timeScale is zero.
		yield return new WaitForSeconds(0.2f);
		if (!skipAutoSetup)Setup();
	}
	
	public void Setup(){
		// Steps per pixel: with partWidth 100, a 100-pixel drag moves smoothValue by one step.
		partFactor = 1f / partWidth;
        // smoothValue takes the old currentValue before currentValue becomes startValue, so
        // SmoothDamp animates from the old step to the start step.
        smoothValue = currentValue;
        currentValue = startValue;
        if (mouseRect != new Rect(0,0,0,0)) SetMouseRect (mouseRect);
        // Edge rects are derived from mouseRect only while the left one is still all zero.
        if (leftEdgeRectForClickSwitch == new Rect(0,0,0,0)) CalculateEdgeRectsFromMouseRect(); 
		// A zero matrix cannot be inverted for hit testing, so it is replaced by identity.
		if (matrix == Matrix4x4.zero) matrix = Matrix4x4.identity.inverse;
    }
	
	public void SetMouseRect(Rect myRect){
		mouseRect = myRect;
	}
	
	public void CalculateEdgeRectsFromMouseRect(){
		CalculateEdgeRectsFromMouseRect(mouseRect);
	}
	
	public void CalculateEdgeRectsFromMouseRect(Rect myRect){
		leftEdgeRectForClickSwitch.x = myRect.x;
        leftEdgeRectForClickSwitch.y = myRect.y;
		leftEdgeRectForClickSwitch.width = myRect.width * 0.5f;
		leftEdgeRectForClickSwitch.height = myRect.height;
		
		rightEdgeRectForClickSwitch.x = myRect.x + myRect.width * 0.5f;
        rightEdgeRectForClickSwitch.y = myRect.y;
		rightEdgeRectForClickSwitch.width = myRect.width * 0.5f;
		rightEdgeRectForClickSwitch.height = myRect.height;
	}
    
    public void SetEdgeRects(Rect leftRect, Rect rightRect) {
        leftEdgeRectForClickSwitch = leftRect;
        rightEdgeRectForClickSwitch = rightRect;
    }
	
	float GetAvgValue(float[] arr){
        float retVal = 0f;
        for (int i = 0; i < arr.Length; i++) retVal += arr[i];
        return retVal / arr.Length;
    }
    void FillArrayWithValue (float[] arr, float val){
        for (int i = 0; i < arr.Length; i++) arr[i] = val;
    }
    void Update () {
        if (controlEnabled) {
            touched = false;
            if (allowInput) {
                // Including the button-up frame lets the release logic below run with the final
                // pointer position.
                if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
                	pos = new Vector3(Input.mousePosition[0], Screen.height - Input.mousePosition[1], 0);
					tPos = matrix.inverse.MultiplyPoint3x4(pos);
                    // A drag counts only if the press began inside mouseRect; after that it keeps
                    // following the pointer even outside it.
                    if (Input.GetMouseButtonDown(0) && mouseRect.Contains(tPos)) {
                        mouseStartArea = 1;
                    }
                    if (mouseStartArea == 1) {
                        touched = true;
                        if (Input.GetMouseButtonDown(0)) {
                            mStartPos = tPos;
                            // Stores an offset so smoothValue equals its value at the press plus
                            // the vertical movement times partFactor; moving down the screen
                            // raises it.
                            smoothStartPos = smoothValue + (-tPos.y) * partFactor;
                            FillArrayWithValue(prevSmoothValue, smoothValue);
                        }
                        smoothValue = smoothStartPos - (-tPos.y) * partFactor;
                        // Allows 0.12 steps of overshoot past either end during a drag.
                        if (smoothValue < -0.12f) smoothValue = -0.12f;
                        else if (smoothValue > maxValue + 0.12f) smoothValue = maxValue + 0.12f;
                        if (Input.GetMouseButtonUp(0)) {
                            // Less than 5 pixels of movement (25 squared) counts as a click rather
                            // than a drag.
                            if ((tPos - mStartPos).sqrMagnitude < 25f) {
                                if (clickEdgeToSwitch) {
                                    if (leftEdgeRectForClickSwitch.Contains(tPos)) {
                                        currentValue--;
                                        if (currentValue < 0) currentValue = 0;
                                    }
                                    else
                                    if (rightEdgeRectForClickSwitch.Contains(tPos)) {
                                        currentValue++;
                                        if (currentValue > maxValue) currentValue = maxValue;
                                    }
                                }
                            }
                            else
                            if ((currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) > smoothDragOffset) || (currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) < -smoothDragOffset)) {
                                currentValue = (int)Mathf.Round(smoothValue + (smoothValue - GetAvgValue(prevSmoothValue)));
                                yVelocity = smoothValue - GetAvgValue(prevSmoothValue);
                                if (currentValue > maxValue) currentValue = maxValue;
                                else    
                                if (currentValue < 0) currentValue = 0;
                            }
                            mouseStartArea = 0;
                        }
                        // Shifts the history so slot 0 holds this frame's value.
                        for (int i = prevSmoothValue.Length - 1; i > 0; i--) prevSmoothValue[i] = prevSmoothValue[i - 1];
                        prevSmoothValue[0] = smoothValue;
                    }
                }
                foreach (Touch touch in Input.touches) {
                    // fingerStartArea has 5 slots indexed by fingerId; later fingers are ignored.
                    if (touch.fingerId >= fingerStartArea.Length) continue;
                    pos = new Vector3(touch.position.x, Screen.height - touch.position.y, 0);
					tPos = matrix.inverse.MultiplyPoint3x4(pos);
                    if ((touch.phase == TouchPhase.Began) && (mouseRect.Contains(tPos))) {
                        fingerStartArea[touch.fingerId] = 1;
                    }
                    if (fingerStartArea[touch.fingerId] == 1) {
                        touched = true;
                        if (touch.phase == TouchPhase.Began) {
                            smoothStartPos = smoothValue + (-tPos.y) * partFactor;
                            FillArrayWithValue(prevSmoothValue, smoothValue);
                        }
                        smoothValue = smoothStartPos - (-tPos.y) * partFactor;
                        if (smoothValue < -0.12f) smoothValue = -0.12f;
                        else if (smoothValue > maxValue + 0.12f) smoothValue = maxValue + 0.12f;
                        // Touch release mirrors the mouse flick logic but has no click-to-switch
                        // branch.
                        if (touch.phase == TouchPhase.Ended) {
                            if ((currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) > smoothDragOffset) || (currentValue - (smoothValue + (smoothValue - GetAvgValue(prevSmoothValue))) < -smoothDragOffset)) {
                                currentValue = (int)Mathf.Round(smoothValue + (smoothValue - GetAvgValue(prevSmoothValue)));
                                yVelocity = smoothValue - GetAvgValue(prevSmoothValue);
                                if (currentValue > maxValue) currentValue = maxValue;
                                else
                                if (currentValue < 0) currentValue = 0;
                            }
                        }
                        for (int i = prevSmoothValue.Length - 1; i > 0; i--) prevSmoothValue[i] = prevSmoothValue[i - 1];
                        prevSmoothValue[0] = smoothValue;
                    }
                    // Clears the finger's flag whether or not it began inside, so a reused
                    // fingerId starts fresh.
                    if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled)) {
                        fingerStartArea[touch.fingerId] = 0;
                    }
                }
            }
            // Eases using unscaled real time since the previous frame, so settling continues even
            // when timeScale is zero.
            if (!touched) smoothValue = Mathf.SmoothDamp(smoothValue, currentValue, ref yVelocity, 0.3f, maxSpeed, Time.realtimeSinceStartup - realtimeStamp);
            realtimeStamp = Time.realtimeSinceStartup;
        }
    }
    void OnGUI() {
        if (debug) {
            if (Input.touchCount > 0) GUI.Label(new Rect(Input.GetTouch(0).position.x + 15, Screen.height - Input.GetTouch(0).position.y - 60, 200, 100),
			                                      "pos : " + pos + "\ntPos: " + tPos);

            // Draws mouseRect through the same matrix used for hit testing, so the box shows the
            // active area.
            GUI.matrix = matrix;
            GUI.Box(mouseRect, GUIContent.none );
      
        }
	}
}
