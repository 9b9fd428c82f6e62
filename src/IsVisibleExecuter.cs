/*
 * For each executed object, copies its renderer's isVisible into the component's Visible flag.
 */
using UnityEngine;

public class IsVisibleExecuter : AbstractExecuter<IsVisibleExecuter, IsVisible>
{
    protected override void ExecuteObject(IsVisible _obj)
    {
        _obj.Visible = _obj.rendererToCheck.isVisible;
    }
}
