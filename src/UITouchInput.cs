/*
 * Turns touches inside this RectTransform into a held input that ramps from 0 to 1 while pressed
 * and falls back when released. The rectangle is recomputed when the resolution changes.
 */
using UnityEngine;

public class UITouchInput : MonoBehaviour {
	Rect inputRect;
	public float inputValue = 0.0f;
	public bool pressed = false;
	public float inputSensitivity = 1.5f;
	Resolution oldRes;
	// Use this for initialization
	void Start () {
		CalcRect();
	}
	void CalcRect(){
		oldRes = Screen.currentResolution;
		RectTransform rct = GetComponent<RectTransform>();
		Vector3[] corners = new Vector3[4];
		rct.GetWorldCorners(corners);
		// The y value is flipped so the rect uses a top-left origin, to match the flipped touch
		// positions. Corners 0 and 1 are bottom-left and top-left, and corner 2 is top-right.
		inputRect = new Rect(corners[0].x,Screen.height-corners[1].y,corners[2].x-corners[0].x,corners[1].y-corners[0].y);
	}

	
	// Update is called once per frame
	void Update () {
		if(Screen.currentResolution.height!=oldRes.height || Screen.currentResolution.width != oldRes.width){
			CalcRect();
			oldRes = Screen.currentResolution;
		}
		// While the game is paused, pressed and inputValue stay as they were.
		if(Time.timeScale!=0.0f){
			pressed = false;
			foreach(Touch t in Input.touches){
				Vector2 t2 = t.position;
				t2.y = Screen.height - t2.y;
				if(Contains(t2,inputRect)){
					pressed=true;
				}
			}
			if(pressed){
				// The value moves at inputSensitivity per second, so with 1.5 it goes from 0 to 1
				// in about 0.67 s.
				inputValue += Time.deltaTime*inputSensitivity;
			}else{
				inputValue -= Time.deltaTime*inputSensitivity;
			}
			inputValue = Mathf.Clamp(inputValue,0,1.0f);
		}
	}
	
	/// <summary>
	/// The test uses strict comparisons, so a touch exactly on an edge does not count.
	/// </summary>
	bool Contains(Vector2 v, Rect r){
		return v.x>r.x && v.x<r.x+r.width &&
				v.y>r.y && v.y<r.y+r.height;
	}
}
