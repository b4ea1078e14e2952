/*
 * Counts how many times an advert object starts and, from the second start to the twentieth,
 * alternates between a platform video ad and a downloaded banner. Even counts show the video ad.
 * Odd counts from 3 to 19 download a banner list and pick a texture by weighted random choice.
 * ShowAdvert applies that texture and starts CheckClickToBanner. CheckClickToBanner opens the
 * chosen banner's Url if the banner is clicked, then destroys the object.
 */
using System.Xml.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public class Advert : MonoBehaviour
{
	public struct Banner
	{
		public string Name;
		public int Priority;
		public string Url;
	}

	private const string uplPath = "https://ads.example/resources/advert/";
	/// <summary>
	/// Static, so every Advert instance shares one count.
	/// </summary>
	private static int showQty = 0;
	private Banner cBanner;
	private int layerMask = 1024;


	private IEnumerator Start()
	{
		showQty++;
		// For example, start 1 and starts 21 onward do nothing, starts 2 and 4 show the video ad,
		// and starts 3 and 5 go on to fetch a banner.
		if (showQty <= 1 || showQty > 20)
			yield break;

		if (showQty % 2 == 0) {
			yield return new WaitForSeconds(0.3f);
			Advertisement.Show();
			yield break;
		}


		yield return new WaitForSeconds(1.5f);

		string urlAdv = uplPath + "adv_settings.xml";
		byte[] bytes;
		using (WWW file = new WWW(urlAdv))
		{
			yield return file;
			if (file.error == null)
				bytes = file.bytes;
			else
			{
				Debug.LogError("Cant read adv_settings.xml from server.");
				yield break;
			}
		}

		Banner[] bannerList;
		using (var s = new MemoryStream(bytes))
			try{
				var reader = new XmlSerializer(typeof(Banner[]));
				bannerList = (Banner[])reader.Deserialize(s);
			}
			catch (System.Exception){
				Debug.LogError("Serialization error read adv_settings.xml.");
				yield break;
			}
		// Each name is added Priority times, so a banner with priority 3 is three times as likely
		// as one with priority 1. A priority of zero or below adds nothing.
		List<string> weighted = new List<string>();
		foreach (Banner b in bannerList) {
			for (int i = 0; i < b.Priority; i++) {
				weighted.Add(b.Name);
			}
		}

		if (weighted.Count == 0)
		{
			Debug.LogError("No textures in adv_settings list.");
			yield break;
		}

		string choisen = weighted[UnityEngine.Random.Range(0, weighted.Count)];
		// If names repeat, FirstOrDefault picks the first matching entry, so its Url is the one
		// opened.
		cBanner = bannerList.FirstOrDefault(b => b.Name == choisen);

		string urlTexure = uplPath + choisen;
		Texture2D tex;

		using (WWW www = new WWW(urlTexure))
		{
			yield return www;
			if (www.error == null)
			{
				tex = new Texture2D(1, 1, TextureFormat.DXT5, false);
				www.LoadImageIntoTexture(tex);
				tex.wrapMode = TextureWrapMode.Clamp;
			}
			else
			{
				Debug.LogWarning("unable to load texture by url");
				yield break;
			}
		}

		ShowAdvert(tex);
	}


	private void ShowAdvert(Texture2D tex)
	{
		Renderer rend = GetComponent<Renderer>();
		rend.material.mainTexture = tex;

		Transform tr = transform;
		tr.localPosition = new Vector3(tr.localPosition.x, tr.localPosition.y, 6);

		StartCoroutine(CheckClickToBanner());
		ShowAdOnStart.AddToEvent("YOUR_BANNER_SHOWN_EVENT_ID",1);
	}

	IEnumerator CheckClickToBanner()
	{
		float time = Time.timeSinceLevelLoad;
		// Clicks count only within five seconds of level time; after that the object is destroyed
		// without opening anything.
		while (Time.timeSinceLevelLoad - time < 5)
		{
			if (Input.GetMouseButtonUp(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The hit must be within 100 units, on a layer in layerMask (1024 is layer 10),
				// and on an object named "Advert".
				if (Physics.Raycast(ray, out hit, 100, layerMask))
					if (hit.collider.name == "Advert")
					{
						Application.OpenURL(cBanner.Url);
						ShowAdOnStart.AddToEvent("YOUR_BANNER_CLICKED_EVENT_ID",1);
						Destroy(gameObject);
						yield break;
					}
			}
			yield return null;
		}

		Destroy(gameObject);
	}
}
