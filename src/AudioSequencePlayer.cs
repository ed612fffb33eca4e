/*
 * Plays the AudioData clips on the attached AudioSource in order. When PlayOnAwake is set, each
 * LoadInScenes done signal restarts the sequence from the first clip. Mission fail or complete
 * fades the volume to zero over half a second. A non-looping entry starts a coroutine that moves
 * to the next clip after a delay, while a looping entry holds the sequence on that clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AudioSequencePlayer : MonoBehaviour {

	[HideInInspector]
	public List<AudioData> PlayList;

	private AudioSource source;
	private int PlayIndex;

	public bool PlayOnAwake = true;


	void Awake(){
        source = GetComponent<AudioSource>();
	}

	void OnEnable(){
		if(PlayOnAwake){
			LoadInScenes.OnDoneHandler += OnStart;
		}

        MissionEvents.OnMissionFail += FadeOut;
        MissionEvents.OnMissionComplete += FadeOut;
	}

    void FadeOut(){source.DOFade(0.0f,0.5f);}

	void OnStart(){
		Stop();
		Play ();
	}

	public void Stop(){
		PlayIndex = 0;
		// Cancels a pending advance so an old timer cannot call Next after a restart.
		StopAllCoroutines();
		source.Stop();
	}

	void Play(){
		// PlayList must not be empty, or indexing it here throws.
		AudioData a = PlayList[PlayIndex];

		source.clip = a.Clip;
		StopAllCoroutines();
		// A negative EndFrame means the whole clip plays. Otherwise EndFrame is the delay in
		// seconds, so 2.5 advances after 2.5 s.
		if(a.Loop == false && a.EndFrame<0){
			StartCoroutine(CheckTime());
		}else if(a.Loop == false){
			StartCoroutine(CheckTime(a.EndFrame));
		}
		else{
			// No coroutine is started, so Next never runs and the sequence stays on this clip.
			source.loop = true;
		}
		source.Play();
        // Restores the full volume after an earlier FadeOut.
        source.volume = 1.0f;
	}


	IEnumerator CheckTime() {
		source.loop = false;
		yield return new WaitForSeconds(source.clip.length);
		Next();
	}


	IEnumerator CheckTime(float seconds) {
		source.loop = false;
		yield return new WaitForSeconds(seconds);
		Next();
	}

	void Next(){
		PlayIndex++;
		// After the last clip the sequence ends.
		if(PlayIndex < PlayList.Count){
			Play();
		}
	}

    void OnDisable(){
        MissionEvents.OnMissionFail -= FadeOut;
        MissionEvents.OnMissionComplete -= FadeOut;
        // PlayOnAwake must not change while enabled, or the unsubscribe mismatches.
        if (PlayOnAwake)
        {
            LoadInScenes.OnDoneHandler -= OnStart;
        }
    }
}
