/*
 * Lock for a shared rack object: the first rack to call RackCanMove owns it until it calls
 * MidRackStop, and other racks are refused meanwhile.
 */
using UnityEngine;

public class RackMidManager : MonoBehaviour
{
    private GameObject moveControlObj;

    public bool RackCanMove (GameObject obj)
    {
        bool flag = false;
        if (moveControlObj == null || moveControlObj == obj)
        {
            moveControlObj = obj;
            flag = true;
        }

        return flag;
    }

    public void MidRackStop (GameObject obj)
    {
        if (moveControlObj == obj)
        {
            moveControlObj = null;
        }
    }
}
