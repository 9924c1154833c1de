/*
 * A reusable yes/no dialog. InitMsgInfo stores two callbacks, sets the text and activates the
 * dialog; each button handler runs its callback, if any, and then deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class MsgBox : MonoBehaviour
{   
    public Text msgText;

    /// <summary>
    /// Replaced by every InitMsgInfo call, so a second prompt before an answer discards the first
    /// prompt's callbacks.
    /// </summary>
    private Action agreeAction;
    private Action cancelAction;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ClickToAgree()
    {
        if(agreeAction != null)
        {
            agreeAction.Invoke();
        }
        
        // The dialog hides after the callback runs. If the callback opens a new prompt on this
        // same box, this line hides it again.
        ShowOrHideSelf(false);
    }

    public void ClickToCancel()
    {
        if(cancelAction != null)
        {
            cancelAction.Invoke();
        }

        ShowOrHideSelf(false);
    }

    public void InitMsgInfo(string msgInfo, Action agreeCallBack, Action cancelCallBack)
    {
        agreeAction = agreeCallBack;
        cancelAction = cancelCallBack;
        if(msgText != null)
        {
            msgText.text = msgInfo;
        }
        ShowOrHideSelf(true);
    }

    private void ShowOrHideSelf(bool flag)
    {
        gameObject.SetActive(flag);
    }
}
