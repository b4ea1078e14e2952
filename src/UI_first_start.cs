/*
 * On first launch this sets the default quality and language (0 for a Russian system language,
 * otherwise 1), waits a second, names the profile, and opens the main menu. It sets First_start so
 * later launches skip to the menu after 0.1 s.
 */
using UnityEngine;
using System.Collections;

public class UI_first_start : MonoBehaviour {


	IEnumerator Start () {
	   //-----
		if(PlayerPrefs.GetInt("First_start",0)>0){  //skip this scene
			yield return new WaitForSeconds(0.1f);
			Main_menu_start._mainMenu._toMenu=true;
			Main_menu_start._mainMenu.startTime=Time.time;
			enabled=false;
			yield break;
		}
	   //------
		//SET DEFAULT
		PlayerPrefs.SetInt("quality",1);

		if(Application.systemLanguage==SystemLanguage.Russian)PlayerPrefs.SetInt("language",0);
		else PlayerPrefs.SetInt("language",1);
		//------
		yield return new WaitForSeconds(1);
		ToMainMenu();
	 }
	
	
	void ToMainMenu(){
		Main_menu_start._mainMenu._toMenu=true;
		Main_menu_start._mainMenu.startTime=Time.time;
		Base.profile.name="Rider";
		Main_menu_start._mainMenu.PlayClick(2);
		PlayerPrefs.SetInt("First_start",1);   //--next time don`t run this scene
	}
}
