/*
 * Plays random music tracks back to back across scene loads. Start loads the first track, begins
 * the game load on the Boards object, takes the two child audio sources and applies the saved
 * volume. Two seconds later it turns music on if the sound preference is not 0. Player and
 * PlayTrack then alternate the two sources, each scheduled on the DSP clock to start where the
 * previous clip ends.
 */
using UnityEngine;
using System.Collections;

public class MusicController : MonoBehaviour {
	private readonly AudioClip[] clips = new AudioClip[10];
	private int clip = -1;

	double nextEventTime;
	int flip = 0;

	public static AudioSource[] audioSources = new AudioSource[2];

	private IEnumerator coroutine;

	IEnumerator Start () {
		DontDestroyOnLoad(this);
		
		// Random.Range with ints excludes the upper bound, so track numbers run 0 to 9 and load
		// lazily as track0 to track9.
		clip = Random.Range(0, clips.Length);
		CheckNextClip ();

		Base main_base = GameObject.Find ("/Boards").GetComponent<Base> ();
		main_base.StartCoroutine (main_base.GameLoad ());
		
		for(int i=0; i<2; i++)
		{
			audioSources[i] = transform.GetChild(i).audio;
		}
		
		nextEventTime = AudioSettings.dspTime + 2.0;

		SetVolume (PlayerPrefs.GetFloat("musicVolume", 0.5f));

		bool soundState = PlayerPrefs.GetInt("sound", 1) == 0 ? false : true;

		yield return new WaitForSeconds(2);

		if(soundState) MusicSwitch (true);
	}

	private IEnumerator Player() {
		while(true) {
			double time = AudioSettings.dspTime;
			// Polled every half second, so it queues the next track while less than 1 second remains.
			if (time + 1.0 > nextEventTime) {
				PlayTrack();
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void PlayTrack() {
		CheckNextClip ();
		audioSources[flip].clip = clips[clip];
		audioSources[flip].PlayScheduled(nextEventTime);
		nextEventTime += clips[clip].length;
		flip = 1 - flip;

		int randomclip = Random.Range(0, clips.Length);
		// Rerolls until the next track differs from the one just scheduled.
		while(randomclip == clip)
		{
			randomclip = Random.Range(0, clips.Length);
		}
		clip = randomclip;
	}

	public void MusicSwitch(bool on)
	{
		if(on) {          
			nextEventTime = AudioSettings.dspTime + 2.0;
			PlayTrack();
			coroutine = Player();
			StartCoroutine(coroutine);
		} else {
			audioSources[0].Stop ();
			audioSources[1].Stop ();
			StopCoroutine(coroutine);
		}
	}

	public void SetVolume(float volume)
	{
		audioSources[0].volume = volume;
		audioSources[1].volume = volume;
	}
	
	public void CheckNextClip()
	{
		if(clips[clip] == null)
		{
			clips[clip] = (AudioClip)Resources.Load("Sounds/Music/track" + clip);
		}
	}
}
