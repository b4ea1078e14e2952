/*
 * Free-flying camera: the mouse steers it, W/A/S/D move it, and the scroll wheel scales its
 * speeds. F1 and F2 show and hide tuning sliders, and Control with keypad plus or minus tunes a
 * Light on the same object. Control+T puts the rider and the camera at the Loder's choisen
 * transform.
 */
using UnityEngine;

public class DebugCamera : MonoBehaviour {

	float x = 0;
	float y = 0;

	Light flash;

	internal Vector3 loadLocator;

	private float xSpeed = 120f;
	private float ySpeed = 60f;
	private float speed = 20f;

	float lerp = 0.5f;

	private bool sliders;

	void Start(){
		flash = GetComponent<Light> ();
		}

	void Update () {
		// Yaw and pitch accumulate from mouse motion; pitch is subtracted, so moving the mouse up
		// tilts the view up.
		x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
		y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

	
		Quaternion rotation = Quaternion.Euler(y, x, 0);
		// With lerp 0.5 the camera covers half of the remaining turn each frame.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, lerp);

		if (Input.GetKey(KeyCode.W)){
						transform.Translate(Vector3.forward * Time.deltaTime * speed);
				} else if (Input.GetKey(KeyCode.S)){
						transform.Translate(-Vector3.forward * Time.deltaTime * speed);
				}
				if (Input.GetKey(KeyCode.A)){
						transform.Translate(-Vector3.right * Time.deltaTime * speed);
				} else if (Input.GetKey(KeyCode.D)){
						transform.Translate(Vector3.right * Time.deltaTime * speed);
				}
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if(wheel != 0){
			xSpeed += 0.1f * wheel;
			ySpeed += 0.1f * wheel;
			speed  += 0.1f * wheel;
				}
		if(Input.GetKeyDown(KeyCode.F1)){
						sliders = true;
				} else if(Input.GetKeyDown(KeyCode.F2)){
						sliders = false;
				}
		// Left Control alone adjusts intensity and right Control alone adjusts range, by 0.01 for
		// each frame the keys are held.
		if(Input.GetKey (KeyCode.KeypadPlus) && Input.GetKey (KeyCode.LeftControl) && !Input.GetKey (KeyCode.RightControl)){
			flash.intensity += 0.01f;
		} else if(Input.GetKey (KeyCode.KeypadMinus) && Input.GetKey (KeyCode.LeftControl) && !Input.GetKey (KeyCode.RightControl)){
			flash.intensity -= 0.01f;
		}

		if(Input.GetKey (KeyCode.KeypadPlus) && Input.GetKey (KeyCode.RightControl) && !Input.GetKey (KeyCode.LeftControl)){
			flash.range += 0.01f;
		} else if(Input.GetKey (KeyCode.KeypadMinus) && Input.GetKey (KeyCode.RightControl) && !Input.GetKey (KeyCode.LeftControl)){
			flash.range -= 0.01f;
		}			
		if(Input.GetKey (KeyCode.T) && Input.GetKey (KeyCode.LeftControl)){
			GameObject spawn = GameObject.Find("/Spawn");
			Transform startPoint = spawn.GetComponent<Loder>().choisen;
			Loder.rider.transform.position = startPoint.position;
			gameObject.transform.position = startPoint.position + Vector3.up * 5;
		}
		}


	void OnGUI(){
		if(sliders == true){
						// The sliders feed straight back into lerp, from 0 to 1, and speed, from 0
						// to 25.
						lerp = GUI.HorizontalSlider (new Rect (25, 50, 150, 55), lerp, 0.0f, 1.0f);
						speed = GUI.HorizontalSlider (new Rect (25, 25, 150, 30), speed, 0.0f, 25.0f);
		}
	}
}
