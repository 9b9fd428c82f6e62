/*
 * Expands the info panel and collapses it after bubbleStayDuration seconds. Calling ShowBubble
 * again kills the pending collapse and restarts the wait, so the panel stays open for the full
 * duration after the latest call.
 */
using DG.Tweening;
using UnityEngine;

public class BackToBaseHoldInfoBubble : AbstractInfoBubble
{
  [SerializeField] float bubbleStayDuration;
  private Tween waitTween;
  public void ShowBubble()
  {
    //Reset tween if one exists
    waitTween?.Kill();

    SetPanelExpanded(true);

    waitTween = DOVirtual.DelayedCall(bubbleStayDuration, () =>
    {
      SetPanelExpanded(false);
    }).SetUpdate(false);
  }

  public override void ApplyCachedInformation()
  {
  }
}
