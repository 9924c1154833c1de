/*
 * Plays a win or fail clip on this object's AudioSource, restarting only when the result changes.
 */
using UnityEngine;

public class WinOrFailSoundManager : MonoBehaviour
{
    [SerializeField] public AudioClip[] winOrFailClipArr;

    private bool lastWinFlag;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void PlayFailOrWinAudio(bool winFlag)
    {
        // While a clip plays, a call with the same result is ignored, but a different result stops
        // it. Index 1 is the win clip and index 0 the fail clip.
        if (GetComponent<AudioSource>().isPlaying && lastWinFlag != winFlag)
        {
            GetComponent<AudioSource>().Stop();
        }
        lastWinFlag = winFlag;
        if (GetComponent<AudioSource>().isPlaying == false)
        {
            GetComponent<AudioSource>().clip = winFlag ? winOrFailClipArr[1] : winOrFailClipArr[0];
            GetComponent<AudioSource>().Play();
        }
    }
}
