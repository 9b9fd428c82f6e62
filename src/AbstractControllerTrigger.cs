/*
 * Polls one button every frame and calls InvokeAction when it goes down, or when it comes up if
 * onRelease is set. Update skips the poll while IgnoreInputRequests holds any object or the object
 * is inactive in the hierarchy. The restriction components add themselves to that set and remove
 * themselves from it to gate the trigger.
 */
using System.Collections.Generic;
using UnityEngine;

// basically used to subbmit input events "by script"
public abstract class AbstractControllerTrigger : MonoBehaviour
{
    [SerializeField]
    private RewiredButtonKey buttonKey;

    [SerializeField]
    private bool onRelease = false;

    protected int buttonKeyCode;
    protected InputInformation inputInformation;

    /// <summary>
    /// Works as a set of blockers: each restriction adds itself, so input resumes only after every
    /// one of them has removed itself, and adding the same object twice counts once.
    /// </summary>
    public HashSet<Object> IgnoreInputRequests { get; set; } = new HashSet<Object>();

    public abstract void InvokeAction();

    protected virtual bool IgnoreInput => IgnoreInputRequests.Count > 0;
    
    protected virtual void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        buttonKeyCode = RewiredActionIdHelper.ConvertToId(buttonKey);
    }

    // Update is called once per frame
    void Update()
    {
        if (IgnoreInput)
        {
            return;
        }
        
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        CheckInput();
    }

    protected virtual void CheckInput()
    {
        // onRelease picks a single edge, so one press invokes the action once, either on the down
        // frame or on the up frame, never both.
        if (!onRelease && inputInformation.GetButtonDown(buttonKeyCode))
        {
            InvokeAction();
        }
        else if (onRelease && inputInformation.GetButtonUp(buttonKeyCode))
        {
            InvokeAction();
        }
    }
}
