using UnityEngine;
using System.Collections;

/// <summary>
/// The level's controls, HUD and run figures, on the level's main camera. Loder enables it and hands
/// it the rider's MoveController when the ride starts; until then only its messages work, which is
/// all the desktop menu uses it for.
/// </summary>
public class CursorController : MonoBehaviour {

	public static CursorController cursorController;

	/// <summary>
	/// The jump control: Down the frame it is pressed, Pushed while held, Up the frame it is released.
	/// </summary>
	public enum JumpJoy
	{
		None,
		Down,
		Pushed,
		Up
	}

	/// <summary>
	/// The run's figures. Falls count in penalty; flankTime is the run's seconds; pointPersent is the
	/// percent of Loder.info.pointTotal gates passed.
	/// </summary>
	public struct BestInfo
	{
		public int tutCounter;
		public int cupsPassed;
		public int penalty;
		public int pointPersent;
		public float pointsPassed;
		public float boardDamag;
		public float deposit;
		public float flankTime;
		public float timeFly;
		public float timeTurn;
		public float avalancheDist;
	}

	// Board HP that each fall costs.
	const float DAMAGE_FOR_FALL = 50f;
	const float MESSAGE_TIME = 3f;
	const float TRICK_TIME = 2f;
	const float BONUS_TIME = 1.5f;

	// Scheme 0 steers and brakes with the stick, scheme 2 steers with its x; schemes 1 and 2 brake
	// with the brake button. The jump button serves every scheme.
	public Joystick stick;
	public Joystick jumpButton;
	public Joystick brakeButton;

	public Color COLOR_ALARM = new Color(1f, 0.25f, 0.1f, 1f);

	[HideInInspector] public MoveController moveController;
	[HideInInspector] public JumpJoy jumpJoy;
	[HideInInspector] public Vector2 mPosition;
	[HideInInspector] public float turn;
	[HideInInspector] public bool breaking;
	[HideInInspector] public bool trickSliderOn;
	[HideInInspector] public Color trickSliderColor;
	[HideInInspector] public Texture aTricks;
	[HideInInspector] public BestInfo best;

	bool running;
	bool jumpHeld;
	float startTime;
	int fallsCounted;
	float lastTimeFly, lastTimeTurn, onceTimeFly, onceTimeTurn;
	float trickPoints;
	int bonuses;

	string message = string.Empty;
	Color messageColor;
	float messageEnd;
	string trickText = string.Empty;
	float trickEnd;
	string bonusText = string.Empty;
	Vector3 bonusPoint;
	float bonusEnd;

	void Awake () {
		cursorController = this;
	}

	void OnDestroy () {
		if (cursorController == this) cursorController = null;
	}

	void Start () {
		// Without a rider (the desktop menu) there are no controls and no run.
		running = moveController != null;
		if (!running) return;
		startTime = Time.timeSinceLevelLoad;
		stick.gameObject.SetActive(Loder.info.controls != 1);
		brakeButton.gameObject.SetActive(Loder.info.controls != 0);
	}

	void Update () {
		if (running) UpdateFigures();
	}

	/// <summary>
	/// Reads the controls after the joysticks have taken this frame's touches; MoveController reads
	/// them in its next Update.
	/// </summary>
	void LateUpdate () {
		if (!running) return;
		bool down = jumpButton.IsFingerDown();
		if (down)
			jumpJoy = jumpHeld ? JumpJoy.Pushed : JumpJoy.Down;
		else
			jumpJoy = jumpHeld || jumpButton.isFingerUp ? JumpJoy.Up : JumpJoy.None;
		jumpHeld = down;

		if (Loder.info.controls == 0)
		{
			mPosition = stick.position;
		}
		else if (Loder.info.controls == 1)
		{
			breaking = brakeButton.IsFingerDown();
		}
		else
		{
			turn = stick.position.x;
			breaking = brakeButton.IsFingerDown();
		}
	}

	void UpdateFigures () {
		// Each fall counted in penalty hurts the board.
		best.boardDamag += (best.penalty - fallsCounted) * DAMAGE_FOR_FALL;
		fallsCounted = best.penalty;
		best.flankTime = Time.timeSinceLevelLoad - startTime;
		if (Loder.info.pointTotal > 0)
			best.pointPersent = (int)(best.pointsPassed * 100 / Loder.info.pointTotal);
		// Each rise of the flight or turn total is one flight or one turn.
		onceTimeFly = Mathf.Max(onceTimeFly, best.timeFly - lastTimeFly);
		lastTimeFly = best.timeFly;
		onceTimeTurn = Mathf.Max(onceTimeTurn, best.timeTurn - lastTimeTurn);
		lastTimeTurn = best.timeTurn;
	}

	/// <summary>Shows the text for a few seconds; during a run only with the Messages option on.</summary>
	public void StartMessageTimer (string text, Color color) {
		if (running && !Loder.info.messages) return;
		message = text;
		messageColor = color;
		messageEnd = Time.time + MESSAGE_TIME;
	}

	/// <summary>Shows the text, then loads the menu (scene 0) after the seconds.</summary>
	public void StartToMenuTimer (string text, float seconds) {
		message = text;
		messageColor = COLOR_ALARM;
		messageEnd = Time.time + seconds + MESSAGE_TIME;
		Invoke("ToMenu", seconds);
	}

	void ToMenu () {
		Application.LoadLevel(0);
	}

	public void StartTrick (float points) {
		trickPoints += points;
		if (running && !Loder.info.messages) return;
		trickText = "+" + points;
		trickEnd = Time.time + TRICK_TIME;
	}

	/// <summary>Adds a dollar bonus to the deposit and lifts its label from where it was taken.</summary>
	public IEnumerator BonusToDeposit (int amount, Vector3 position) {
		best.deposit += amount;
		bonuses++;
		bonusText = "+$" + amount;
		bonusPoint = position;
		bonusEnd = Time.time + BONUS_TIME;
		while (Time.time < bonusEnd)
		{
			bonusPoint += Vector3.up * Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// At the finish: the timer and the controls stop, the rider plays the win animation, and the
	/// run's figures are kept for the desktop menu's best scores.
	/// </summary>
	public void EndOfLocationSettings () {
		StopRun();
		// The win animation steers the rider itself; the mover would cross-fade its riding clips over it.
		moveController.enabled = false;
		Animator_OWN animator = moveController.GetComponent<Animator_OWN>();
		animator.StartCoroutine(animator.PlayWinAnimation());

		if (!PlayerPrefs.HasKey("flankTime") || best.flankTime < PlayerPrefs.GetFloat("flankTime"))
			PlayerPrefs.SetFloat("flankTime", best.flankTime);
		PlayerPrefs.SetFloat("timeFly", PlayerPrefs.GetFloat("timeFly", 0) + best.timeFly);
		PlayerPrefs.SetFloat("onceTimeFly", Mathf.Max(PlayerPrefs.GetFloat("onceTimeFly", 0), onceTimeFly));
		PlayerPrefs.SetFloat("timeTurn", PlayerPrefs.GetFloat("timeTurn", 0) + best.timeTurn);
		PlayerPrefs.SetFloat("onceTimeTurn", Mathf.Max(PlayerPrefs.GetFloat("onceTimeTurn", 0), onceTimeTurn));
		PlayerPrefs.SetInt("bonuses", PlayerPrefs.GetInt("bonuses", 0) + bonuses + best.cupsPassed);
		PlayerPrefs.SetFloat("formula", Mathf.Max(PlayerPrefs.GetFloat("formula", 0), trickPoints));
	}

	/// <summary>The run ends off the track: the timer and the controls stop, the camera lets go.</summary>
	public void EndOfLocationSettings_Easy () {
		StopRun();
		Camera.main.GetComponent<CameraController>().SetDeathParameters();
	}

	void StopRun () {
		if (running) UpdateFigures();
		running = false;
		jumpJoy = JumpJoy.None;
		mPosition = Vector2.zero;
		turn = 0;
		breaking = false;
		trickSliderOn = false;
	}

	void OnGUI () {
		GUIStyle label = GUI.skin.label;
		label.fontSize = (int)(Screen.height / 20f);
		label.alignment = TextAnchor.MiddleCenter;

		if (trickSliderOn && aTricks != null)
		{
			GUI.color = trickSliderColor;
			GUI.DrawTexture(new Rect(Screen.width * 0.9f, Screen.height * 0.25f, Screen.width * 0.05f, Screen.height * 0.5f), aTricks);
			GUI.color = Color.white;
		}
		if (Time.time < messageEnd)
		{
			GUI.color = messageColor;
			GUI.Label(new Rect(0, Screen.height * 0.15f, Screen.width, Screen.height * 0.1f), message);
			GUI.color = Color.white;
		}
		// The easy HUD leaves out the pop-up labels of tricks and bonuses.
		if (Time.time < trickEnd && !Loder.info.easyHUD)
		{
			GUI.Label(new Rect(0, Screen.height * 0.3f, Screen.width, Screen.height * 0.1f), trickText);
		}
		if (Time.time < bonusEnd && !Loder.info.easyHUD)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(bonusPoint);
			if (p.z > 0)
				GUI.Label(new Rect(p.x - Screen.width * 0.1f, Screen.height - p.y - Screen.height * 0.05f, Screen.width * 0.2f, Screen.height * 0.1f), bonusText);
		}
		if (best.avalancheDist > 0)
		{
			GUI.color = COLOR_ALARM;
			GUI.Label(new Rect(0, Screen.height * 0.05f, Screen.width, Screen.height * 0.1f), best.avalancheDist.ToString("0") + " m");
			GUI.color = Color.white;
		}
	}
}
