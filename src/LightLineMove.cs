/*
 * Slides a light line toward the midpoint between its own start position and targetTran, which is
 * fixed once in Start. After DoLineMove enables movement, each physics step covers 5% of the
 * remaining distance. Within 0.01 of the midpoint it stops, sets the finish flag and calls the
 * stored callback once. LightManager polls GetLineMoveFinishFlag to learn when every line has
 * arrived.
 */
using UnityEngine;

public class LightLineMove : MonoBehaviour
{

    public delegate void FinishMove();

    public Transform targetTran;
    private Vector2 tarPos = Vector2.zero;

    private bool lineMoveFlag;   //模拟移动开关
    private FinishMove onFinishMove;
    private bool lineMoveFinishFlag = false;

    public bool GetLineMoveFlag
    {
        get { return lineMoveFlag; }
    }

    public bool GetLineMoveFinishFlag
    {
        get { return lineMoveFinishFlag; }
    }

    // Use this for initialization
    void Start()
    {
        tarPos = new Vector2((targetTran.position.x + transform.position.x) / 2, (targetTran.position.y + transform.position.y) / 2);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void FixedUpdate()
    {
        if (lineMoveFlag)
        {
            if (Vector2.Distance(transform.position, tarPos) > 0.01f)
            {
                // The easing is geometric: a gap of 1 becomes 0.95, then about 0.90, and so on.
                transform.position = Vector2.Lerp(transform.position, tarPos, 0.05f);
            }
            else
            {
                lineMoveFlag = false;
                LineMoveFinish();
            }
        }
    }

    public void DoLineMove(bool flag, FinishMove finishMove)
    {
        lineMoveFlag = flag;
        onFinishMove = finishMove;
    }

    public void LineMoveFinish()
    {
        lineMoveFinishFlag = true;
        if (onFinishMove != null)
        {
            onFinishMove();
        }
    }

    /// <summary>
    /// Sets both flags directly. It does not call the finish callback and keeps the stored
    /// callback.
    /// </summary>
    public void ResetInfo(bool moveFlag, bool moveFinishFlag)
    {
        lineMoveFlag = moveFlag;
        lineMoveFinishFlag = moveFinishFlag;
    }

}
