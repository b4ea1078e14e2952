/*
 * Produces character sounds from the MoveController info: a looping movement clip chosen by
 * terrain, a turn clip played once per change of turn direction, a landing sound whose volume
 * grows with elapsed time, and random voice clips picked by skin. Start finds three child
 * AudioSources by name and only then publishes the instance in the static sounder, which OnDestroy
 * clears, so callers see null before Start and after destruction.
 */
using System.Collections;
using UnityEngine;
using System;

public class SoundsController : MonoBehaviour
{
    public static SoundsController sounder;

    [HideInInspector]
    public AudioSource audioMain;
    AudioSource audioTurns;
  	MoveController moveController;
    
    public AudioClip move, move_rock, down, left, right, cloths,
                    flagRight, flagWrong, arpa,click;
    bool leftTurn, rightTurn;
    AudioSource audioDown;
    string sex;
    
    void OnDestroy()
    {
        sounder = null;
    }
    IEnumerator Start()
    {
        moveController = GetComponent<MoveController>();
        audioMain = transform.Find("audioMain").GetComponent<AudioSource>();
        audioTurns = transform.Find("audioTurns").GetComponent<AudioSource>();
        audioDown = transform.Find("audioDown").GetComponent<AudioSource>();
        sounder = this;
        yield return new WaitForSeconds(0.03f);
        audioDown.PlayOneShot(down, 0f);
        audioTurns.PlayOneShot(left, 0f);
        // Skin 1 selects the Female sound folder and any other value selects Male.
        sex = Base.profile.currentSkin == 1 ? "Female" : "Male";
    }

    public void AudioCharacter()
    {
        // Velocity 5 or less gives 0 and 20 or more gives 0.5, so 12.5 gives 0.25.
        audio.volume = Mathf.InverseLerp(5f, 20f, moveController.info.velocity) / 2f;
        // The default UpDown value counts as being on the ground, like Land.
        if (moveController.info.flyingState == MoveController.UpDown.Land ||
            moveController.info.flyingState == default(MoveController.UpDown))
        {
            if (moveController.info.terrainRocks)
            {
                PlaySound(audioMain, move_rock, true);
                // Speed 17.5 gives volume 0.5 and 35 or more gives full volume.
                if (audioMain.isPlaying && audioMain.clip == move_rock)
                    audioMain.volume = Mathf.InverseLerp(0f, 35f, moveController.info.velocity);
            }
            else
            {
                PlaySound(audioMain, move, true);
                if (audioMain.isPlaying && audioMain.clip == move)
                    audioMain.volume = Mathf.InverseLerp(0f, 35f, moveController.info.velocity);
                Turns();
            }
        }
        else
        {
            // Leaving the ground stops both sources and clears their clips.
            StopSound(audioMain);
            StopSound(audioTurns);
        }
    }

    void Turns()
    {
        // A positive turn plays the clip named left and a negative one plays right; the flags keep
        // each direction from sounding again until the turn returns to zero or reverses.
        if (moveController.info.turn > 0f)
        {
            if (!rightTurn)
            {
                rightTurn = true;
                leftTurn = false;
                PlaySound(audioTurns, left, false);
            }
        }
        else if (moveController.info.turn < 0f)
        {
            if (!leftTurn)
            {
                rightTurn = false;
                leftTurn = true;
                PlaySound(audioTurns, right, false);
            }
        }
        else
        {
            rightTurn = false;
            leftTurn = false;
        }
        if (audioTurns.isPlaying)
            audioTurns.volume = Mathf.InverseLerp(0f, 35f, moveController.info.velocity);
    }

    void PlaySound(AudioSource aSource, AudioClip clip, bool loop)
    {
        // A source already playing this clip is left alone, so repeated calls do not restart the
        // loop.
        if (!aSource.isPlaying || clip != aSource.clip)
        {
            aSource.clip = clip;
            aSource.loop = loop;
            aSource.Play();
        }
    }

    void StopSound(AudioSource aSource)
    {
        aSource.Stop();
        aSource.clip = null;
    }

    public void PlayDownSound(float time)
    {
        // Elapsed seconds since time map from -4 to 30, so 0 gives about 0.12 and 13 gives 0.5.
        audioDown.volume = Mathf.InverseLerp(-4f, 30f, Time.timeSinceLevelLoad - time);
        PlaySound(audioDown, down, false);
    }

    public void PlaySexSound(string type, int probability)
    {
        // The roll is 0 to 9, so probability 4 plays on five rolls in ten and 9 always plays.
        if (UnityEngine.Random.Range(0, 10) > probability)
            return;
        // The suffix is 1 to 4, giving paths such as Sounds/Female/type_3 under Resources.
        string path = string.Format("Sounds/{0}/{1}_{2}", sex, type, UnityEngine.Random.Range(1, 5));
        Camera.main.audio.PlayOneShot(Resources.Load(path) as AudioClip, Loder.info.soundVolume);
    }

    public void AllSoundOff()
    {
        // Sources are muted but keep playing.
        audio.mute = true;
        audioMain.mute = true;
        audioTurns.mute = true;
        audioDown.mute = true;
        Camera.main.audio.mute = true;
    }

    /// <summary>
    /// AudioCharacter later sets velocity-based volumes on audio, audioMain and audioTurns, which
    /// replaces these values.
    /// </summary>
    public void SetSoundVolume(float vol)
    {
        audio.volume = vol;
        audioMain.volume = vol;
        audioTurns.volume = vol;
        audioDown.volume = vol;
        Camera.main.audio.volume = vol;
    }
}
