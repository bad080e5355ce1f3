/*
 * Shakes the attached transform around the local position captured on enable. Shake sets an
 * amplitude and a countdown, and Update jitters position and z rotation on each unpaused frame
 * until the countdown runs out, then snaps back to rest.
 */
using UnityEngine;
using AFramework;

public class CameraShake : SingletonMono<CameraShake> {

	private float shakeDuration;
	private float shakeAmount;
	private Vector3 originalPos;

	void OnEnable () {
		originalPos = transform.localPosition;
	}

	void Update() {
		// While timeScale is zero the countdown is frozen too, so a paused game resumes the shake
		// where it stopped.
		if (Time.timeScale == 0f) {
			return;
		}

		if (shakeDuration > 0)
		{
			transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            Vector3 r = Vector3.zero;
            r.z = Random.value * shakeAmount;
            transform.localEulerAngles = r;
			shakeDuration -= Time.deltaTime;
		}
		else
		{
			shakeDuration = 0f;
			transform.localPosition = originalPos;
            transform.localEulerAngles = Vector3.zero;
        }
	}

	public void Shake (float amplitude, float duration){

		shakeAmount = amplitude;
		shakeDuration = duration;
	}

	public void StopShake(){
		shakeDuration = 0f;
		transform.localPosition = originalPos;
	}

	public bool IsShaking(){
		return shakeDuration > 0;
	}
}
