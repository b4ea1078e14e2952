/*
 * Shows a loading picture over the scene, fades it in, holds it, then fades it out, and can load a
 * level at either end of the hold. Awake remembers the current main camera and, in the load-first
 * mode, keeps this component and that camera alive through the level change. Nothing fades until
 * StartSplash is called. Update moves alpha according to the state, and OnGUI draws the picture
 * and switches state when alpha rises past 1 or falls below 0. After a load it started,
 * OnLevelWasLoaded strips the old camera's listener and GUI layer and turns off its menu or camera
 * control.
 */
using System.Collections;
using System;
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	private enum FadeStatus
	{
		Paused,
		FadeIn,
		FadeWaiting,
		FadeOut
	}

	public enum SplashType
	{
		LoadNextLevelThenFadeOut,
		FadeOutThenLoadNextLevel
	}

	public enum LogoPositioning
	{
		Centered,
		Stretched,
	}
	
	public int guiDepth;
	public string levelToLoad = string.Empty;
	public float fadeSpeed = 0.3f;
	public float waitTime = 0.5f;
	public LogoPositioning logoPositioning = LogoPositioning.Stretched;

	Texture2D splashLogo_back;

	float timeFadingInFinished;
	int currContols;

	FadeStatus status = FadeStatus.FadeIn;

	public SplashType splashType = SplashType.LoadNextLevelThenFadeOut;
	float alpha;
	Camera oldCam;
	GameObject oldCamGO;
	
	Rect splashLogoPos;
	bool loadingNextLevel;


	void Awake()
	{
		//старая камера
		oldCam = Camera.main;
		oldCamGO = Camera.main.gameObject;

		// This overrides the FadeIn initializer, so fading waits for StartSplash.
		status = FadeStatus.Paused;

		if (splashType == SplashType.LoadNextLevelThenFadeOut)
		{
			DontDestroyOnLoad(this);
			DontDestroyOnLoad(Camera.main);
		}
	}
	
	void Start()
	{
		// A centred logo takes the picture's size, so SetBackTexture places it once the picture is
		// loaded.
		if (logoPositioning == LogoPositioning.Stretched)
		{
			splashLogoPos.x = 0;
			splashLogoPos.y = 0;
			splashLogoPos.width = Screen.width;
			splashLogoPos.height = Screen.height;
		}

		StartCoroutine(SetBackTexture(PlayerPrefs.GetInt("Controls", 2), 1));
	}
	
	public void StartSplash()
	{
		status = FadeStatus.FadeIn;
		
		Screen.lockCursor = true;
		transform.tag = "Untagged";
		transform.name = "OldCamera";
		int tempControl = PlayerPrefs.GetInt("Controls", 2);
		
		// The picture is reloaded at once only when the stored controls setting differs from the
		// one the current picture was chosen for.
		if (currContols != tempControl)
			StartCoroutine(SetBackTexture(tempControl, 0));
	}

	void Update()
	{
		switch (status)
		{
		case FadeStatus.FadeIn:	//изображение увеличивается от 0 до 1
			// With fadeSpeed 0.3, a fade from 0 to 1 takes about 3.3 seconds.
			alpha += fadeSpeed * Time.deltaTime;
			break;

		case FadeStatus.FadeWaiting:	//ждем
			// For example, if fade-in ends at 3.0 s and waitTime is 0.5, fade-out begins on the
			// first frame at or after 3.5 s.
			if (Time.time >= timeFadingInFinished + waitTime)
			{
				status = FadeStatus.FadeOut;
			}
			break;

		case FadeStatus.FadeOut: //изображение уменьшается от 1 до 0
			alpha += -fadeSpeed * Time.deltaTime;
			break;
		}
	}

	void OnGUI()
	{
		GUI.depth = guiDepth;

		if (splashLogo_back != null)
		{
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(alpha));
			GUI.DrawTexture(splashLogoPos, splashLogo_back);

			// The fade-in ends here rather than in Update, and alpha is reset to exactly 1 so the
			// hold starts fully opaque.
			if (alpha > 1)
			{
				status = FadeStatus.FadeWaiting;
				timeFadingInFinished = Time.time;
				alpha = 1;
				
				if (splashType == SplashType.LoadNextLevelThenFadeOut)
				{
					//камера, которая была на момент показа заставки, больше не рулит
					//-1000 - глубина заставки
					oldCam.depth = -1000; 
					
					loadingNextLevel = true;
					if (Application.levelCount >= 1 && levelToLoad != string.Empty)
						Application.LoadLevel(levelToLoad);
				}
			}
			// In the load-first mode, the end of fade-out plays a sound, destroys the old camera
			// after one second and removes this component.
			if (alpha < 0)
			{
				if (splashType == SplashType.FadeOutThenLoadNextLevel)
				{
					if (Application.levelCount >= 1 && levelToLoad != string.Empty)
						Application.LoadLevel(levelToLoad);
				}
				else
				{
					Camera.main.audio.PlayOneShot((AudioClip) Resources.Load("Sounds/GUI/new_level"), Loder.info.soundVolume);
					Destroy(oldCamGO, 1);
					Destroy(this);
					Loder.info.ColorMessage = Color.red;
				}
			}
		}
	}
	
	void OnLevelWasLoaded(int lvlIdx)
	{
		// This runs only for a load this component started.
		if (loadingNextLevel)
		{
			//все отрубаем предыдущей камере
			Destroy(oldCam.GetComponent<AudioListener>());
			Destroy(oldCam.GetComponent<GUILayer>());
			Main_menu_start main_menu_start = GetComponent<Main_menu_start>();
			
			//если мы загрузили меню
			if (main_menu_start != null)
			{
				main_menu_start.MenuOff();
 			}
			else
			{
				oldCam.GetComponent<CameraController>().enabled = false;
			}
		}
	}
	
	//для юзабилити в структуре иерархии - надо видеть, что тут есть что-то
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(transform.position, new Vector3(1, 1f, 1f));
	}
	
	IEnumerator SetBackTexture(int control, float timeWait)
	{
		yield return new WaitForSeconds(timeWait);

		// A 16:9 screen (1.78) picks the wide picture, while 4:3 (1.33) picks the other.
		string fileName = (Base.reloadInfo.aspect > 1.55f) ? "Textures/Loading9x16" : "Textures/Loading3x4";
		
		currContols = control;

		// Settings 1 and 2 share the same picture variant.
		if (currContols == 2 || currContols == 1)
			fileName += "_control3";
		
		try
		{
			splashLogo_back = (Texture2D) Resources.Load(fileName);
			if (logoPositioning == LogoPositioning.Centered)
			{
				// For example, a 1024-wide screen and a 512-wide picture give x = 256.
				splashLogoPos.x = Screen.width * 0.5f - splashLogo_back.width * 0.5f;
				splashLogoPos.y = Screen.height * 0.5f - splashLogo_back.height * 0.5f;
				splashLogoPos.width = splashLogo_back.width;
				splashLogoPos.height = splashLogo_back.height;
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}
}
