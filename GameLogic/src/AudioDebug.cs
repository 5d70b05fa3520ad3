/*
 * Plays the attached AudioSource when P is pressed, and while loopPlay is set replays it every
 * inter seconds of game time.
 */
using UnityEngine;

public class AudioDebug : MonoBehaviour
{
    public float inter = 1f;
    public bool loopPlay;

    private float lastTime;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            GetComponent<AudioSource>().Play();
        }

        if (loopPlay && Time.time > lastTime + inter)
        {
            lastTime = Time.time;
            GetComponent<AudioSource>().Play();
        }
    }
}
