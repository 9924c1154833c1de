/*
 * Shows a light's state. The first time a collider tagged "LightLine" stays in contact while the
 * light is closed, it plays the sound (unless it is already playing), shrinks the light to 0.4
 * scale and switches to the open sprite. The light stays open until ResetInfo is called.
 */
using UnityEngine;

public class LightMidManager : MonoBehaviour
{

    public Sprite lightClosed;
    public Sprite lightOpend;

    private bool lightOpenFlag;
    public bool GetLightOpenFlag
    {
        get { return lightOpenFlag; }
    }


    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "LightLine")
        {
            if (lightOpenFlag == false)
            {
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Play();
                }
                lightOpenFlag = true;
                transform.localScale = new Vector3(0.4f, 0.4f, 1);
                GetComponent<SpriteRenderer>().sprite = lightOpend;
            }
        }
    }

    /// <summary>
    /// Applies the closed or open look directly, without playing the sound.
    /// </summary>
    public void ResetInfo(bool openFlag)
    {
        lightOpenFlag = openFlag;
        if (lightOpenFlag)
        {
            transform.localScale = new Vector3(0.4f, 0.4f, 1);
            GetComponent<SpriteRenderer>().sprite = lightOpend;
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
            GetComponent<SpriteRenderer>().sprite = lightClosed;
        }
    }
}
