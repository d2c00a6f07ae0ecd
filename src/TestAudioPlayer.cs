/*
 * Plays the Fanfare sound on the attached SoundPlayer when H is pressed.
 */
using UnityEngine;

public class TestAudioPlayer : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            GetComponent<SoundPlayer>().Play(eSoundTypes.Fanfare);
        }
    }
}
