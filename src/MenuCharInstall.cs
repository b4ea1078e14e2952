/*
 * Shows the menu character that matches Base.profile.currentSkin half a second after start. It
 * activates that model's object, deactivates the others, and puts Base.curBoard's texture on the
 * matching Store.menuBoard entry.
 */
using UnityEngine;
using System.Collections;

public class MenuCharInstall : MonoBehaviour {

	/// <summary>
	/// The model object activated by the last call to SetCurrentSkin_IntoMenu.
	/// </summary>
	[HideInInspector]public GameObject curModel;

	IEnumerator Start () {

		yield return new WaitForSeconds (0.5f);
		SetCurrentSkin_IntoMenu (Base.profile.currentSkin);
	}

	public void SetCurrentSkin_IntoMenu(int skin)
	{
		// Skins 0, 2 and 3 are children of "Man". Any other value, 1 included, shows "Sarah" and
		// hides the whole "Man" group without changing its children.
		if (skin == 0)
		{
			transform.Find("Man").gameObject.SetActive(true);
			curModel = transform.Find("Man/Jackson").gameObject;curModel.SetActive(true);
			transform.Find("Sarah").gameObject.SetActive(false);
			transform.Find("Man/Andy").gameObject.SetActive(false);
			transform.Find("Man/Santa").gameObject.SetActive(false);
		}
		else if(skin == 2)
		{
			transform.Find("Man").gameObject.SetActive(true);
			curModel = transform.Find("Man/Andy").gameObject;curModel.SetActive(true);
			transform.Find("Sarah").gameObject.SetActive(false);
			transform.Find("Man/Jackson").gameObject.SetActive(false);
			transform.Find("Man/Santa").gameObject.SetActive(false);
		}
		else if(skin == 3)
		{
			transform.Find("Man").gameObject.SetActive(true);
			curModel = transform.Find("Man/Santa").gameObject;curModel.SetActive(true);
			transform.Find("Sarah").gameObject.SetActive(false);
			transform.Find("Man/Jackson").gameObject.SetActive(false);
			transform.Find("Man/Andy").gameObject.SetActive(false);
		}
		else
		{
			curModel = transform.Find("Sarah").gameObject;curModel.SetActive(true);
			transform.Find("Man").gameObject.SetActive(false);
		}
		// Indexes by the profile's skin rather than the skin argument.
		Store._store.menuBoard[Base.profile.currentSkin].renderer.material.mainTexture = Base.curBoard;
	}
}
