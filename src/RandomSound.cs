/*
 * Plays a randomly chosen source from randomSounds every 2 to 6 s, rerolling gap and index after
 * each play; integer Random.Range excludes its top, keeping the index in range.
 */
using UnityEngine;

public class RandomSound : MonoBehaviour {

    public AudioSource[] randomSounds;

    private float time;
    private float timer;
    private int soundNum;

	// Use this for initialization
	void Start () {
        time = Random.Range(2f, 6f);
        soundNum = Random.Range(0, randomSounds.Length);
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;

        if (timer > time)
        {
            randomSounds[soundNum].Play();
            timer = 0;
            time = Random.Range(2f, 6f);
            soundNum = Random.Range(0, randomSounds.Length);
        }
	}
}
