/*
 * Plays sounds from index 3 to the end one after another, the first after 2 s and each next after
 * a random 2 to 4 s gap; lower indices are not played here.
 */
using UnityEngine;

public class WolfSFXManager : MonoBehaviour {

    public AudioSource[] sounds;

    private float wolfTimer,
                wolfTime = 2f;
    private int soundCounter = 3;

    void Update()
    {
        if (soundCounter < sounds.Length)
        {
            wolfTimer += Time.deltaTime;

            if (wolfTimer > wolfTime)
            {
                sounds[soundCounter].Play();
                wolfTime = Random.Range(2f, 4f);
                wolfTimer = 0;
                soundCounter++;
            }
        }
    }
}
