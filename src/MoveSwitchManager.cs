using UnityEngine;

/// <summary>
/// A switch carried by its rack; it is a child of the rack's transform, so it moves with it. It
/// plays its sound once, the first time a moving rack touches it, until undo resets it.
/// </summary>
public class MoveSwitchManager : MonoBehaviour
{
    private bool audioPlayFlag = false;

    public bool GetAudioPlayFlag { get { return audioPlayFlag; } }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Rack")
        {
            if (collision.gameObject.GetComponent<RackManager>().GetMoveFlag && !audioPlayFlag)
            {
                GetComponent<AudioSource>().Play();
                audioPlayFlag = true;
            }
        }
    }

    public void ResetInfo(bool playFlag)
    {
        audioPlayFlag = playFlag;
    }
}
