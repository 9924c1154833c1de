/*
 * Keeps an undo history for the puzzle scene. Each recorded step captures the transforms and state
 * flags of objects tagged Gear, Rack, MoveKey, SwitchTarget and LightPoint, plus the LeftLine and
 * RightLine objects next to each light point, into one GameOperateInfo stored under a step index.
 * Start records step 0, and OperateRecord is called after each player move to raise the index and
 * record again. GoBackToLast asks the player to pay points through the message box, and only the
 * confirm path runs BackToLast, which steps the index back and writes the stored values into the
 * same GameObjects. nowGameInfo is the scratch snapshot that the FindAll methods fill before
 * RefreshRecord files it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OperateManager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static OperateManager instance;
    /// <summary>
    /// Index of the snapshot that matches the current scene: 0 after Start, raised by OperateRecord
    /// and lowered by BackToLast. Snapshots above it stay in the dictionary until the next
    /// OperateRecord overwrites them.
    /// </summary>
    public int operateIndex = 0;
    /// <summary>
    /// Scratch struct that the FindAll methods fill in place. Storing it in operateInfoDic copies
    /// the struct, but its dictionary fields are references, so a FindAll method builds a new
    /// dictionary before filling it and older snapshots keep their own.
    /// </summary>
    private GameOperateInfo nowGameInfo;

    /// <summary>
    /// One snapshot per step index; after two moves it holds keys 0, 1 and 2.
    /// </summary>
    private Dictionary<int, GameOperateInfo> operateInfoDic = new Dictionary<int, GameOperateInfo>();

    // Start is called before the first frame update
    void Start()
    {
        instance = this;

        // Records the starting layout as step 0 so that the first move can be undone.
        RefreshRecord();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void RefreshRecord()
    {
        FindAllGear();
        FindAllRack();
        FindAllMoveKey();
        FindAllTargetPoint();
        FindAllLightPoint();

        // After an undo the current index may already hold a later snapshot. For example, undoing
        // from 2 to 1 and then moving gives index 2 again, and that old entry is replaced here
        // instead of Add throwing on the duplicate key.
        if (operateInfoDic.ContainsKey(operateIndex))
        {
            operateInfoDic[operateIndex] = nowGameInfo;
        }
        else
        {
            operateInfoDic.Add(operateIndex, nowGameInfo);
        }
    }

    /// <summary>
    /// Call after each completed player action. The index is raised first, so the new state lands
    /// one step above the state that an undo returns to.
    /// </summary>
    public void OperateRecord()
    {
        operateIndex++;
        RefreshRecord();
    }

    private void FindAllGear()
    {
        GameObject[] gearObjs = GameObject.FindGameObjectsWithTag("Gear");
        // A new dictionary is made only when at least one Gear is found. With none, gearInfoDic
        // keeps whatever it held from the previous snapshot, or stays null; the other FindAll
        // methods follow the same rule.
        if (gearObjs != null && gearObjs.Length > 0)
        {
            nowGameInfo.gearInfoDic = new Dictionary<GameObject, GearObjInfo>();
            for (int i = 0; i < gearObjs.Length; i++)
            {
                if (gearObjs[i] != null)
                {
                    GearObjInfo gearInfo = new GearObjInfo();
                    gearInfo.position = gearObjs[i].transform.position;
                    gearInfo.rotation = gearObjs[i].transform.rotation;
                    gearInfo.scale = gearObjs[i].transform.localScale;
                    gearInfo.rotateFlag = gearObjs[i].GetComponent<GearManager>().GetRotateFlag;
                    nowGameInfo.gearInfoDic.Add(gearObjs[i], gearInfo);
                }
            }
        }
    }

    private void FindAllRack()
    {
        GameObject[] rackObjs = GameObject.FindGameObjectsWithTag("Rack");
        if (rackObjs != null && rackObjs.Length > 0)
        {
            nowGameInfo.rackInfoDic = new Dictionary<GameObject, RackObjInfo>();
            for (int i = 0; i < rackObjs.Length; i++)
            {
                // Racks without a RackManager or a Rigidbody2D are left out of the snapshot, so
                // undo never touches them.
                if (rackObjs[i] != null && rackObjs[i].GetComponent<RackManager>() != null && rackObjs[i].GetComponent<Rigidbody2D>() != null)
                {
                    RackObjInfo rackInfo = new RackObjInfo();
                    rackInfo.position = rackObjs[i].transform.position;
                    rackInfo.rotation = rackObjs[i].transform.rotation;
                    rackInfo.scale = rackObjs[i].transform.localScale;
                    rackInfo.moveFlag = rackObjs[i].GetComponent<RackManager>().GetMoveFlag;
                    nowGameInfo.rackInfoDic.Add(rackObjs[i], rackInfo);
                }
            }
        }
    }

    private void FindAllMoveKey()
    {
        GameObject[] moveKeyObjs = GameObject.FindGameObjectsWithTag("MoveKey");
        if (moveKeyObjs != null && moveKeyObjs.Length > 0)
        {
            nowGameInfo.moveKeyInfoDic = new Dictionary<GameObject, MoveKeyObjInfo>();
            for (int i = 0; i < moveKeyObjs.Length; i++)
            {
                if (moveKeyObjs[i] != null)
                {
                    MoveKeyObjInfo keyInfo = new MoveKeyObjInfo();
                    keyInfo.position = moveKeyObjs[i].transform.position;
                    keyInfo.rotation = moveKeyObjs[i].transform.rotation;
                    keyInfo.scale = moveKeyObjs[i].transform.localScale;
                    keyInfo.audioPlayFlag = moveKeyObjs[i].GetComponent<MoveSwitchManager>().GetAudioPlayFlag;
                    nowGameInfo.moveKeyInfoDic.Add(moveKeyObjs[i], keyInfo);
                }
            }
        }
    }

    private void FindAllTargetPoint()
    {
        GameObject[] targetPointObjs = GameObject.FindGameObjectsWithTag("SwitchTarget");
        if (targetPointObjs != null && targetPointObjs.Length > 0)
        {
            nowGameInfo.targetPointInfoDic = new Dictionary<GameObject, TargetPointObjInfo>();
            for (int i = 0; i < targetPointObjs.Length; i++)
            {
                if (targetPointObjs[i] != null)
                {
                    // Only the flag is kept for a target point; its transform is not recorded or
                    // restored.
                    TargetPointObjInfo pointInfo = new TargetPointObjInfo
                    {
                        getPointFlag = targetPointObjs[i].GetComponent<TargetPointOffset>().GetPointFlag,
                    };
                    nowGameInfo.targetPointInfoDic.Add(targetPointObjs[i], pointInfo);
                }
            }
        }
    }

    /// <summary>
    /// Light lines are not looked up by tag. They are found by name among the children of the light
    /// point's parent, once for LeftLine and once for RightLine.
    /// </summary>
    private void FindAllLightLine(Transform lightPointTran)
    {
        if (lightPointTran != null)
        {
            DoFindAllLightLine(lightPointTran, "LeftLine");
            DoFindAllLightLine(lightPointTran, "RightLine");
        }
    }
    private void DoFindAllLightLine(Transform lightPointTran, string objName)
    {
        if (lightPointTran != null)
        {
            // A missing child skips that line. The entry goes into lightLineInfoDic, which
            // FindAllLightPoint creates before its loop, so this must only be reached from there.
            Transform lightLineTran = lightPointTran.parent.Find(objName);
            GameObject lightLineObj = lightLineTran != null ? lightLineTran.gameObject : null;
            if (lightLineObj != null)
            {
                LightLineObjInfo lineInfo = new LightLineObjInfo();
                lineInfo.position = lightLineObj.transform.position;
                lineInfo.rotation = lightLineObj.transform.rotation;
                lineInfo.scale = lightLineObj.transform.localScale;
                // activeSelf is stored so that BackToLast can show or hide the line again.
                lineInfo.gameObjActive = lightLineObj.activeSelf;
                lineInfo.lineMoveFlag = lightLineObj.GetComponent<LightLineMove>().GetLineMoveFlag;
                lineInfo.lineMoveFinishFlag = lightLineObj.GetComponent<LightLineMove>().GetLineMoveFinishFlag;
                nowGameInfo.lightLineInfoDic.Add(lightLineObj, lineInfo);
            }
        }
    }

    private void FindAllLightPoint()
    {
        GameObject[] lightPointObjs = GameObject.FindGameObjectsWithTag("LightPoint");
        if (lightPointObjs != null && lightPointObjs.Length > 0)
        {
            nowGameInfo.lightPointInfoDic = new Dictionary<GameObject, LightPointObjInfo>();
            // Created here and not in a pass of its own, because light lines are gathered while
            // walking the light points.
            nowGameInfo.lightLineInfoDic = new Dictionary<GameObject, LightLineObjInfo>();
            for (int i = 0; i < lightPointObjs.Length; i++)
            {
                if (lightPointObjs[i] != null)
                {
                    LightPointObjInfo pointInfo = new LightPointObjInfo
                    {
                        openFlag = lightPointObjs[i].GetComponent<LightMidManager>().GetLightOpenFlag,
                        lightManager = lightPointObjs[i].transform.parent.GetComponent<LightManager>(),
                    };
                    nowGameInfo.lightPointInfoDic.Add(lightPointObjs[i], pointInfo);

                    FindAllLightLine(lightPointObjs[i].transform);
                }
            }
        }
    }

    // 回退到上次位置
    public void GoBackToLast()
    {
        // At step 0 there is nothing to return to, so no prompt is shown.
        if (operateIndex > 0)
        {
            if (GameInfo.GetPointCount >= 500)
            {
                // Undo costs 500 points. The confirm callback AgreeBack spends them and performs
                // the step back.
                LevelChange.Instance.msgBox.InitMsgInfo(string.Format("是否使用{0}积分，返回上一步？", 500), AgreeBack, CancelBack);
            }
            else
            {
                // With fewer than 500 points the player is offered a reward video worth
                // GameInfo.NowPlayVideoPointValue points instead, and this path does not step
                // back.
                LevelChange.Instance.msgBox.InitMsgInfo(string.Format("积分不足{0}，是否欣赏视频获取{1}积分", 500, GameInfo.NowPlayVideoPointValue), AgreePlayVideo, CancelPlayVideo);
            }
        }
    }

    private void AgreeBack()
    {
        // Points are spent before the restore, and SDKManager is told afterwards.
        GameInfo.SaveUsePointCount(500);
        BackToLast();
        SDKManager.UsePointGoBack();
    }

    private void CancelBack()
    {

    }

    private void AgreePlayVideo()
    {
        // Only starts the video; no point change and no undo happen here.
        SDKManager.ShowCSJRewardVideo();
    }

    private void CancelPlayVideo()
    {

    }

    private void BackToLast()
    {
        // Same guard as GoBackToLast, because this method runs later from the message box
        // callback.
        if (operateIndex > 0)
        {
            // Decrement first. The entry at the old index is the current state, and the one below
            // it is the state before the last move; for example, operateIndex 3 becomes 2 and
            // snapshot 2 is applied.
            operateIndex--;

            // 还原Gear
            if (operateInfoDic[operateIndex].gearInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].gearInfoDic)
                {
                    // Unity reports destroyed objects as null, so objects removed since the
                    // snapshot was taken are skipped.
                    if (item.Key != null)
                    {
                        item.Key.transform.position = item.Value.position;
                        item.Key.transform.rotation = item.Value.rotation;
                        item.Key.transform.localScale = item.Value.scale;
                        item.Key.GetComponent<GearManager>().ResetGear(item.Value.rotateFlag);
                    }
                }
            }

            // 还原Rack
            if (operateInfoDic[operateIndex].rackInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].rackInfoDic)
                {
                    if (item.Key != null)
                    {
                        // The BoxCollider2D is turned off while the rack jumps to its stored place
                        // and turned back on afterwards, so the jump is not made with the collider
                        // active. RackManager fails the level when a rack collides with another
                        // rack.
                        if (item.Key.GetComponent<BoxCollider2D>() != null)
                        {
                            item.Key.GetComponent<BoxCollider2D>().enabled = false;
                        }
                        item.Key.transform.position = item.Value.position;
                        item.Key.transform.rotation = item.Value.rotation;
                        item.Key.transform.localScale = item.Value.scale;
                        // ResetMoveFlag also registers or unregisters the rack with the
                        // moving-rack sound.
                        item.Key.GetComponent<RackManager>().ResetMoveFlag(item.Value.moveFlag);
                        if (item.Key.GetComponent<BoxCollider2D>() != null)
                        {
                            item.Key.GetComponent<BoxCollider2D>().enabled = true;
                        }
                    }
                }
            }

            // 还原MoveKey
            if (operateInfoDic[operateIndex].moveKeyInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].moveKeyInfoDic)
                {
                    if (item.Key != null)
                    {
                        item.Key.transform.position = item.Value.position;
                        item.Key.transform.rotation = item.Value.rotation;
                        item.Key.transform.localScale = item.Value.scale;
                        item.Key.GetComponent<MoveSwitchManager>().ResetInfo(item.Value.audioPlayFlag);
                    }
                }
            }

            // 还原TargetPoint
            if (operateInfoDic[operateIndex].targetPointInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].targetPointInfoDic)
                {
                    if (item.Key != null)
                    {
                        // ResetInfo also fires the target's callback with the restored flag.
                        item.Key.GetComponent<TargetPointOffset>().ResetInfo(item.Value.getPointFlag);
                    }
                }
            }

            // 还原LightLine
            if (operateInfoDic[operateIndex].lightLineInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].lightLineInfoDic)
                {
                    if (item.Key != null)
                    {
                        // Visibility is restored first, then the transform, then the LightLineMove
                        // flags.
                        item.Key.SetActive(item.Value.gameObjActive);
                        item.Key.transform.position = item.Value.position;
                        item.Key.transform.rotation = item.Value.rotation;
                        item.Key.transform.localScale = item.Value.scale;
                        item.Key.GetComponent<LightLineMove>().ResetInfo(item.Value.lineMoveFlag, item.Value.lineMoveFinishFlag);
                    }
                }
            }

            // 还原LightPoint
            if (operateInfoDic[operateIndex].lightPointInfoDic != null)
            {
                foreach (var item in operateInfoDic[operateIndex].lightPointInfoDic)
                {
                    if (item.Key != null)
                    {
                        // The parent LightManager and the LightMidManager both receive the same
                        // stored open flag.
                        item.Value.lightManager.ResetInfo(item.Value.openFlag);
                        item.Key.GetComponent<LightMidManager>().ResetInfo(item.Value.openFlag);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One full snapshot. A field is null only if no object of that kind was found in this or any
    /// earlier snapshot.
    /// </summary>
    struct GameOperateInfo
    {
        /// <summary>
        /// Gear信息
        /// </summary>
        public Dictionary<GameObject, GearObjInfo> gearInfoDic;
        /// <summary>
        /// Rack信息
        /// </summary>
        public Dictionary<GameObject, RackObjInfo> rackInfoDic;
        /// <summary>
        /// 可移动物信息
        /// </summary>
        public Dictionary<GameObject, MoveKeyObjInfo> moveKeyInfoDic;
        /// <summary>
        /// 目标点信息
        /// </summary>
        public Dictionary<GameObject, TargetPointObjInfo> targetPointInfoDic;
        /// <summary>
        /// 光线信息
        /// </summary>
        public Dictionary<GameObject, LightLineObjInfo> lightLineInfoDic;
        /// <summary>
        /// 光点信息
        /// </summary>
        public Dictionary<GameObject, LightPointObjInfo> lightPointInfoDic;
    }

    /// <summary>
    /// Transform values plus the rotating state that is passed back to GearManager.ResetGear.
    /// </summary>
    struct GearObjInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public bool rotateFlag;
    }

    struct RackObjInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public bool moveFlag;
    }

    /// <summary>
    /// audioPlayFlag is passed back through MoveSwitchManager.ResetInfo.
    /// </summary>
    struct MoveKeyObjInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public bool audioPlayFlag;
    }

    struct TargetPointObjInfo
    {
        public bool getPointFlag;
    }

    /// <summary>
    /// lineMoveFlag and lineMoveFinishFlag are restored together through LightLineMove.ResetInfo.
    /// </summary>
    struct LightLineObjInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public bool gameObjActive;
        public bool lineMoveFlag;
        public bool lineMoveFinishFlag;
    }

    /// <summary>
    /// lightManager is a component reference taken when the snapshot is made, not a copy of that
    /// component's state.
    /// </summary>
    struct LightPointObjInfo
    {
        public bool openFlag;
        public LightManager lightManager;
    }
}
