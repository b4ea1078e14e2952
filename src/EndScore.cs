using UnityEngine;

/// <summary>
/// The finish window. EndLocationTrigger fills the rows and enables it when the player crosses the
/// finish; its button takes the player back to the menu, where Base.Start applies the stored
/// "Income" and "Damag".
/// </summary>
public class EndScore : MonoBehaviour {

	public GUISkin current;

	[HideInInspector] public string _PropName_1, _PropName_2, _PropName_3, _PropName_4, _PropName_5, _PropName_6;
	[HideInInspector] public int _PropValue_1, _PropValue_2, _PropValue_3, _PropValue_4, _PropValue_5, _PropValue_6;
	/// <summary>Where set, shown in place of the value of the same row.</summary>
	[HideInInspector] public string _PropString_1, _PropString_2, _PropString_3;
	[HideInInspector] public string _endMessage;
	/// <summary>Stars, 0 to 5.</summary>
	[HideInInspector] public int startsQty;

	Rect window;

	void Start () {
		// The same panel as Loder's briefing: 80% of the screen height with a 4:3 aspect, centred.
		float h = Screen.height * 0.8f;
		float w = h / 3 * 4;
		window = new Rect((Screen.width - w) * 0.5f, (Screen.height - h) * 0.5f, w, h);
	}

	void OnGUI () {
		GUI.skin = current;
		GUI.Window(30, window, WindowScore, string.Empty, current.GetStyle("General_window"));
	}

	void WindowScore (int windowID) {
		float w = window.width;
		float h = window.height;
		GUIStyle content = current.GetStyle("LoadingContent");
		content.fontSize = (int)(80 * Base.interfaceRatio);
		content.alignment = TextAnchor.MiddleCenter;
		content.normal.textColor = Color.black;
		GUI.Label(new Rect(0, h * 0.05f, w, h * 0.12f), _endMessage, content);

		string[] names = {_PropName_1, _PropName_2, _PropName_3, _PropName_4, _PropName_5, _PropName_6};
		string[] strings = {_PropString_1, _PropString_2, _PropString_3};
		int[] values = {_PropValue_1, _PropValue_2, _PropValue_3, _PropValue_4, _PropValue_5, _PropValue_6};
		content.alignment = TextAnchor.MiddleLeft;
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i] == null) continue;
			float y = h * (0.2f + i * 0.09f);
			GUI.Label(new Rect(w * 0.08f, y, w * 0.6f, h * 0.09f), names[i], content);
			string value = i < strings.Length && strings[i] != null ? strings[i] : values[i].ToString();
			GUI.Label(new Rect(w * 0.7f, y, w * 0.25f, h * 0.09f), value, content);
		}

		float size = h * 0.1f;
		for (int i = 0; i < 5; i++)
		{
			GUI.Label(new Rect((w - size * 5) * 0.5f + i * size, h * 0.76f, size, size), string.Empty, current.GetStyle(i < startsQty ? "star" : "star_empty"));
		}

		if (GUI.Button(new Rect(w - size * 1.5f, h - size * 1.2f, size, size), string.Empty, current.GetStyle("Back_Button")))
		{
			Application.LoadLevel(0);
		}
	}
}
