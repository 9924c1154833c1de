/*
 * Controls one light. Start registers SwitchGetPoint with each switch's TargetPointOffset and
 * records whether each switch is closed. When all switches are closed, every light line is
 * activated and set moving. Each line that finishes calls LightLineMoveFinish, which reports the
 * light as open through the callback from InitLight once all non-null lines have finished.
 */
using UnityEngine;

public class LightManager : MonoBehaviour
{

    public struct MoveSwitchInfo
    {
        public GameObject switchObj;
        public bool objCloseFlag;
    }

    private MoveSwitchInfo[] allMoveSwitch;
    public GameObject[] allMoveSwitchObj;
    private GameObjectStateChange lightStateChange;
    public GameObject[] allLightLine;

    void Start()
    {
        if (allMoveSwitchObj.Length > 0)
        {
            allMoveSwitch = new MoveSwitchInfo[allMoveSwitchObj.Length];
            for (int i = 0; i < allMoveSwitchObj.Length; i++)
            {
                if (allMoveSwitchObj[i] != null)
                {
                    allMoveSwitchObj[i].GetComponent<TargetPointOffset>().InitTargetPoint(SwitchGetPoint);
                    MoveSwitchInfo tmpMoveSwitch;
                    tmpMoveSwitch = new MoveSwitchInfo();
                    tmpMoveSwitch.switchObj = allMoveSwitchObj[i];
                    tmpMoveSwitch.objCloseFlag = false;
                    allMoveSwitch[i] = tmpMoveSwitch;
                }
                else
                {
                    print(string.Format("[Error]LightManager allMoveSwitchObj is null,index:{0}", i));
                }
            }
        }
    }

    /// <summary>
    /// The reported flag replaces the stored one, so a switch that reopens blocks the check again.
    /// Lines that have already started are not stopped, though.
    /// </summary>
    void SwitchGetPoint(GameObject targetObj, bool flag)
    {
        bool getPointFlag = true;
        for (int i = 0; i < allMoveSwitch.Length; i++)
        {
            if (allMoveSwitch[i].switchObj == targetObj)
            {
                allMoveSwitch[i].objCloseFlag = flag;
            }
            if (allMoveSwitch[i].objCloseFlag == false)
            {
                getPointFlag = false;
            }
        }

        if (getPointFlag)
        {
            foreach (GameObject lineObj in allLightLine)
            {
                if (lineObj != null)
                {
                    lineObj.SetActive(true);
                    lineObj.GetComponent<LightLineMove>().DoLineMove(true, LightLineMoveFinish);   //光源线开始向中点移动
                }
            }
        }
    }

    /// <summary>
    /// This callback must be set before LightLineMoveFinish or ResetInfo runs, because both call it
    /// without a check.
    /// </summary>
    public void InitLight(GameObjectStateChange stateChange)
    {
        lightStateChange = stateChange;
    }

    /// <summary>
    /// Every line calls this when it arrives. Only the call that finds no unfinished non-null line
    /// reports the light as open.
    /// </summary>
    public void LightLineMoveFinish()
    {
        bool tmpFlag = true;
        foreach (GameObject lineObj in allLightLine)
        {
            if (lineObj != null)
            {
                if (lineObj.GetComponent<LightLineMove>().GetLineMoveFinishFlag == false)
                {
                    tmpFlag = false;
                    break;
                }
            }
        }

        if (tmpFlag)
        {
            lightStateChange(gameObject, true);
        }
    }

    public void ResetInfo(bool openFlag)
    {
        lightStateChange(gameObject, openFlag);
    }
}
