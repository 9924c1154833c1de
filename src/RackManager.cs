/*
 * Drives a rack in a straight line while a rotating gear touches its trigger. The side of the gear
 * found by CheckRackToGearPosition and the sign of the gear's rotation angle pick one of four
 * directions, and FixedUpdate moves the rack by moveValue per second while moveFlag is set and the
 * game is Normal. ResetMoveFlag is the switch for starting and stopping, used by the trigger
 * handlers and by OperateManager's undo. It also registers the rack with RackMoveSound and, for
 * mid-type racks, frees the RackMidManager lock. A rack that collides with another rack fails the
 * level.
 */
using UnityEngine;

public class RackManager : MonoBehaviour
{
    /// <summary>
    /// Axis the rack slides on; it decides whether the gear side is tested on y or on x.
    /// </summary>
    public RackMoveDir initDir;

    /// <summary>
    /// When set, midTypeMoveTran is moved instead of this object, and that object must carry a
    /// RackMidManager.
    /// </summary>
    public bool isMidType = false;
    public Transform midTypeMoveTran;

    private bool moveFlag = false;

    /// <summary>
    /// Sampled once when a gear takes over. Only its sign is used, and zero leaves the rack
    /// standing.
    /// </summary>
    private float gearRotateAngle = 0;

    /// <summary>
    /// Gear currently driving this rack, or null while idle; only one gear drives it at a time.
    /// </summary>
    private GameObject powerObj = null;

    private GameObject rackMoveSoundObj;

    private Transform moveTran;

    private Vector2 moveDir = Vector2.zero;

    private Vector2 toTargetPos = Vector2.zero;

    /// <summary>
    /// Speed in units per second. Inside FixedUpdate, Time.deltaTime is the fixed step, so at the
    /// default 0.02 s the rack moves 0.01 units per step.
    /// </summary>
    private float moveValue = 0.5f;

    public bool GetMoveFlag { get { return moveFlag; } }
    /// <summary>
    /// Last direction actually moved; it stays at zero until the first step.
    /// </summary>
    public Vector2 GetMoveDir { get { return moveDir; } }

    // Start is called before the first frame update
    void Start()
    {
        rackMoveSoundObj = GameObject.FindGameObjectWithTag("RackMoveSound");
        if (isMidType)
        {
            moveTran = midTypeMoveTran;
        }
        else
        {
            moveTran = gameObject.transform;
        }
    }

    void FixedUpdate()
    {
        // Movement only runs while the game state is Normal, even if moveFlag stays set.
        if (moveFlag && GameInfo.nowGameState == GameInfo.GameState.Normal)
        {
            RackMove();
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Gear")
        {
            if (powerObj == null)
            {
                // A gear is picked up only while it is rotating, and a free gear only when its
                // freeGearPowerObj is an object other than this rack.
                if (collision.gameObject.GetComponent<GearManager>().GetRotateFlag)
                {
                    if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.power 
                        || collision.gameObject.GetComponent<GearManager>().freeGearPowerObj != gameObject)
                    {
                        ResetMoveFlag(true);
                        // Angle and side are fixed here and are not updated while the same gear
                        // keeps driving.
                        gearRotateAngle = collision.gameObject.GetComponent<GearManager>().GetRotateAngle;
                        toTargetPos = CheckRackToGearPosition(collision.gameObject.transform, initDir);
                        powerObj = collision.gameObject;
                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            // A free gear is told about this rack with code 1 on pickup and with
                            // code 2 on release.
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(1, gameObject);
                        }
                    }
                }
            }
            else
            {
                if (powerObj == collision.gameObject)
                {
                    // A gear that stops rotating stops the rack even though the triggers still
                    // overlap. A later stay with the gear rotating again picks it back up.
                    if (!collision.gameObject.GetComponent<GearManager>().GetRotateFlag)
                    {
                        ResetMoveFlag(false);
                        powerObj = null;

                        if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                        {
                            collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                        }
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        switch(collision.gameObject.tag)
        {
            case "Gear":
                if (collision.gameObject == powerObj)
                {
                    ResetMoveFlag(false);
                    powerObj = null;

                    if (collision.gameObject.GetComponent<GearManager>().gearType == GearType.free)
                    {
                        collision.gameObject.GetComponent<GearManager>().ChangePassiveObjList(2, gameObject);
                    }
                }
                break;
            case "Rack":
                if (collision.gameObject == powerObj)
                {
                    ResetMoveFlag(false);
                    powerObj = null;
                }
                break;
        }
    }

    /// <summary>
    /// A rack hitting another rack with solid colliders ends the level as failed.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Rack")
        {
            LevelManager.GetLevelManagerObj.GameFail();
        }
    }

    public void ResetMoveFlag(bool flag)
    {
        moveFlag = flag;

        if (flag)
        {
            if (rackMoveSoundObj != null)
            {
                rackMoveSoundObj.GetComponent<RackMoveSound>().AddMovingRack(gameObject);
            }
        }
        else
        {
            if (rackMoveSoundObj != null)
            {
                rackMoveSoundObj.GetComponent<RackMoveSound>().RemoveMovingRack(gameObject);
            }

            // Releases the shared object so that another rack on it can move.
            if (isMidType)
            {
                moveTran.gameObject.GetComponent<RackMidManager>().MidRackStop(gameObject);
            }
        }
    }

    private void RackMove()
    {
        // If another rack holds the mid lock, this rack skips the step while moveFlag stays set.
        if (isMidType && !moveTran.gameObject.GetComponent<RackMidManager>().RackCanMove(gameObject))
        {
            return;
        }

        // toTargetPos is the side of the gear the rack lies on. For example, a horizontal rack
        // above the gear (up) with a positive angle moves left, and the same rack below it (down)
        // moves right, so the two sides of a gear push in opposite ways.
        if (toTargetPos == Vector2.up)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x - moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.left;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x + moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.right;
            }
        }
        else if (toTargetPos == Vector2.down)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x + moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.right;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x - moveValue * Time.deltaTime, moveTran.position.y, moveTran.position.z);
                moveDir = Vector2.left;
            }
        }
        else if (toTargetPos == Vector2.left)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y - moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.down;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y + moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.up;
            }
        }
        else if (toTargetPos == Vector2.right)
        {
            if (gearRotateAngle > 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y + moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.up;
            }
            else if (gearRotateAngle < 0)
            {
                moveTran.position = new Vector3(moveTran.position.x, moveTran.position.y - moveValue * Time.deltaTime, moveTran.position.z);
                moveDir = Vector2.down;
            }
        }
        else
        {
            // Reached when toTargetPos is still zero, for example when moveFlag was set without a
            // gear pickup.
            print(string.Format("[Error]RackManager RackMove toTargetPos:{0}", toTargetPos));
        }
    }

    /// <summary>
    /// Returns the side of targetTran the rack lies on: up or down for a horizontal rack, right or
    /// left for a vertical one. Equal coordinates give down or left, and any other enum value
    /// returns Vector2.zero.
    /// </summary>
    private Vector2 CheckRackToGearPosition(Transform targetTran, RackMoveDir selfDir)
    {
        Vector2 dir = Vector2.zero;

        switch (selfDir)
        {
            case RackMoveDir.horizontal:
                if (transform.position.y > targetTran.position.y)
                {
                    dir = Vector2.up;
                }
                else
                {
                    dir = Vector2.down;
                }
                break;
            case RackMoveDir.vertical:
                if (transform.position.x > targetTran.position.x)
                {
                    dir = Vector2.right;
                }
                else
                {
                    dir = Vector2.left;
                }
                break;
        }

        return dir;
    }
}
