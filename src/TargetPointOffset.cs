/*
 * Snaps a MoveKey onto this point while they overlap and reports the first arrival through
 * onSwitchGetPoint, playing a sound once.
 */
using UnityEngine;

public class TargetPointOffset : MonoBehaviour
{
    public GameObjectStateChange onSwitchGetPoint;

    private bool getPointFlag = false;

    public bool GetPointFlag { get { return getPointFlag; } }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "MoveKey")
        {
            // The snap repeats on each stay where the positions differ; the callback and sound run
            // only while getPointFlag is false.
            if (collision.gameObject.transform.position != transform.position)
            {
                collision.gameObject.transform.position = transform.position;
                if (!getPointFlag)
                {
                    onSwitchGetPoint(gameObject, true);
                    getPointFlag = true;

                    // 播声音
                    gameObject.GetComponent<AudioSource>().Play();
                }
            }
        }
    }


    public void InitTargetPoint(GameObjectStateChange getPoint)
    {
        onSwitchGetPoint += getPoint;
    }

    public void ResetInfo(bool getFlag)
    {
        getPointFlag = getFlag;
        // Invoked without a null check, so InitTargetPoint must have added a handler first.
        onSwitchGetPoint(gameObject, getFlag);
    }
}
