/*
 * Drives one gear in a 2D gear puzzle: a power gear starts turning when clicked or at start, and
 * free gears start turning when they touch a turning gear or a moving rack. Each gear holds a
 * signed speed in degrees per second, applied about its own z axis on each physics step while the
 * game state is Normal. A free gear records its driver in freeGearPowerObj. It turns opposite to a
 * driving gear, or in a direction set by a rack's side and movement. A free gear that drives
 * another free gear lists it in passiveObjList, which stops the two from driving each other back.
 * Trigger stay and exit events halt a free gear when its driver stops or leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class GearManager : MonoBehaviour
{
    /// <summary>
    /// Degrees per second for big gears, half the speed of small gears.
    /// </summary>
    private const float bigRotateAngle = 45f;

    private const float smallRotateAngle = 90f;

    /// <summary>
    /// Signed speed in degrees per second. A negative value turns the gear clockwise as seen by the
    /// default 2D camera.
    /// </summary>
    private float rotateAngle = 0f;

    /// <summary>
    /// Set by clicks, auto rotation or contact, and read by other gears through GetRotateFlag.
    /// </summary>
    [HideInInspector]
    public bool rotateFlag = false;

    public GearType gearType;

    public GearSize gearSize;

    /// <summary>
    /// Used by power gears only: true makes the speed negative.
    /// </summary>
    public bool powerGearClockWiseFlag;

    public bool powerGearAutoRotateFlag;

    #region CacheVariable
    /// <summary>
    /// Null while a free gear is idle; otherwise holds the gear or rack driving it.
    /// </summary>
    [HideInInspector]
    public GameObject freeGearPowerObj; //就绪状态，查看是否存在动力齿轮

    /// <summary>
    /// Free gears that this gear drives. A gear in this list cannot in turn drive this gear.
    /// </summary>
    [HideInInspector]
    public List<GameObject> passiveObjList = new List<GameObject>();
    #endregion

    /// <summary>
    /// Index 0 plays on press and index 1 on release, so a clickable power gear needs at least two
    /// clips.
    /// </summary>
    public AudioClip[] audioClipArr;

    /// <summary>
    /// Free gears start with a positive speed, whose sign is replaced once they are driven. For
    /// example, a big clockwise power gear gets -45 and turns 45 degrees clockwise per second.
    /// </summary>
    private void Start()
    {
        switch (gearSize)
        {
            case GearSize.small:
                if (gearType == GearType.power)
                {
                    rotateAngle = powerGearClockWiseFlag ? -smallRotateAngle : smallRotateAngle;
                }
                else
                {
                    rotateAngle = smallRotateAngle;
                }
                break;
            case GearSize.big:
                if (gearType == GearType.power)
                {
                    rotateAngle = powerGearClockWiseFlag ? -bigRotateAngle : bigRotateAngle;
                }
                else
                {
                    rotateAngle = bigRotateAngle;
                }
                break;
        }
        //自动旋转
        if (gearType == GearType.power && powerGearAutoRotateFlag)
        {
            rotateFlag = true;
        }
    }

    public float GetRotateAngle
    {
        get
        {
            return rotateAngle;
        }
    }

    public bool GetRotateFlag
    {
        get
        {
            return rotateFlag;
        }
    }

    /// <summary>
    /// Rotate multiplies by Time.fixedDeltaTime, which makes the speed per second. Pausing on any
    /// non-Normal state freezes gears on win, fail or level change.
    /// </summary>
    private void FixedUpdate()
    {
        if (rotateFlag && GameInfo.nowGameState == GameInfo.GameState.Normal)
        {
            Rotate();
        }
    }

    /// <summary>
    /// Reacts only for manual power gears that are not yet turning, and only while settings are
    /// closed. It plays the press sound, first stopping any sound already playing.
    /// </summary>
    private void OnMouseDown()
    {
        //动力齿轮
        if (gearType == GearType.power && !powerGearAutoRotateFlag && !rotateFlag)
        {
            if (!GameInfo.settingUIOpenFlag)
            {
                if (GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Stop();
                }
                GetComponent<AudioSource>().clip = audioClipArr[0];
                GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Fires only when the release happens over the same collider that was pressed, so dragging off
    /// cancels. It starts the gear, which cannot be clicked again while turning, plays the release
    /// sound and records the move through OperateManager.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        //动力齿轮
        if (gearType == GearType.power && !powerGearAutoRotateFlag && !rotateFlag)
        {
            if (!GameInfo.settingUIOpenFlag)
            {
                ResetGear(true);
                if (GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Stop();
                }
                GetComponent<AudioSource>().clip = audioClipArr[1];
                GetComponent<AudioSource>().Play();
                OperateManager.instance.OperateRecord();
            }
        }
    }

    /// <summary>
    /// Clearing the driver when a free gear stops lets OnTriggerStay2D pick a new driver on a later
    /// physics step. Power gears never keep a driver.
    /// </summary>
    public void ResetGear(bool flag)
    {
        rotateFlag = flag;
        if (gearType == GearType.free && !flag)
        {
            freeGearPowerObj = null;
        }
    }

    public void Rotate()
    {
        transform.Rotate(0f, 0f, rotateAngle * Time.fixedDeltaTime, Space.Self);
    }

    /// <summary>
    /// Runs on every physics step while triggers overlap, so a free gear attaches once a neighbour
    /// starts turning and detaches once it stops.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        //检测是否有被动齿轮，在检测自身和被动方向的绝对值，如果为负方向，改变方向为
        if (gearType == GearType.free)
        {
            if (collision.gameObject.tag == "Gear")
            {
                if (freeGearPowerObj == null)
                {
                    // The neighbour must be turning and must not be a gear this one drives;
                    // otherwise two free gears could keep each other going. For example, a driver
                    // at +90 gives this gear a negative speed, so meshed gears turn opposite ways.
                    if (collision.gameObject.GetComponent<GearManager>().GetRotateFlag && !passiveObjList.Contains(collision.gameObject))
                    {
                        //-调整旋转速度方向
                        if (collision.gameObject.GetComponent<GearManager>().rotateAngle > 0)
                        {
                            rotateAngle = Mathf.Abs(rotateAngle) * -1;
                        }
                        else
                        {
                            rotateAngle = Mathf.Abs(rotateAngle);
                        }
                        ResetGear(true);
                        freeGearPowerObj = collision.gameObject;
                        //-Manage Other Target List
                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            // This registration is what blocks the reverse pairing checked above.
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(1, gameObject);
                        }
                    }
                }
                else
                {
                    // Only the recorded driver can stop this gear, and only after that driver has
                    // stopped; other stopped gears are ignored.
                    if (collision.gameObject == freeGearPowerObj && !collision.gameObject.GetComponent<GearManager>().GetRotateFlag)
                    {
                        ResetGear(false);
                        //-Manage Other Target List
                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                        }
                    }
                }
            }
            else if (collision.gameObject.tag == "Rack")
            {
                if (freeGearPowerObj == null)
                {
                    // A rack moving in a direction other than the four axes makes
                    // CheckGearToRackPosition return false, and the gear stays idle.
                    if (collision.gameObject.GetComponent<RackManager>().GetMoveFlag)
                    {
                        //-Exist Other Object Target
                        if (!passiveObjList.Contains(collision.gameObject))
                        {
                            //-Gear Position Manage
                            if (CheckGearToRackPosition(collision.gameObject.transform, collision.gameObject.GetComponent<RackManager>().GetMoveDir))
                            {
                                ResetGear(true);
                                freeGearPowerObj = collision.gameObject;
                            }
                        }
                    }
                }
                else
                {
                    if (collision.gameObject == freeGearPowerObj && !collision.gameObject.GetComponent<RackManager>().GetMoveFlag)
                    {
                        ResetGear(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Type 1 adds without duplicates and type 2 removes; any other value does nothing.
    /// </summary>
    public void ChangePassiveObjList(int type, GameObject obj)
    {
        switch (type)
        {
            case 1:
                if (!passiveObjList.Contains(obj))
                {
                    passiveObjList.Add(obj);
                }
                break;
            case 2:
                if (passiveObjList.Contains(obj))
                {
                    passiveObjList.Remove(obj);
                }
                break;
        }
    }

    /// <summary>
    /// Losing contact with the driver stops this gear even if the driver is still turning; losing
    /// contact with a non-driver is ignored.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (gearType == GearType.free)
        {
            switch (collision.gameObject.tag)
            {
                case "Gear":
                case "Rack":
                    //运行中的目标
                    if (collision.gameObject == freeGearPowerObj)
                    {
                        ResetGear(false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Picks the sign so that the gear's edge facing the rack moves with the rack. For example, a
    /// rack moving up on the gear's right gives a positive, counterclockwise speed, and the same
    /// rack on the left gives a negative one. The speed is left unchanged when false is returned.
    /// </summary>
    private bool CheckGearToRackPosition(Transform targetTran, Vector2 rackMoveDir)
    {
        bool checkFlag = true;
        if (rackMoveDir == Vector2.up)
        {
            if (targetTran.position.x > transform.position.x)
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
        }
        else if (rackMoveDir == Vector2.down)
        {
            if (targetTran.position.x > transform.position.x)
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
        }
        else if (rackMoveDir == Vector2.left)
        {
            if (targetTran.position.y > transform.position.y)
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
        }
        else if (rackMoveDir == Vector2.right)
        {
            if (targetTran.position.y > transform.position.y)
            {
                rotateAngle = Mathf.Abs(rotateAngle) * -1;
            }
            else
            {
                rotateAngle = Mathf.Abs(rotateAngle);
            }
        }
        else
        {
            checkFlag = false;
            print(string.Format("[Error]GearManager CheckGearToRackPosition rackMoveDir:{0}", rackMoveDir));
        }
        return checkFlag;
    }
}
