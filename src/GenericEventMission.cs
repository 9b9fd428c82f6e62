using System;
using DG.Tweening;
using UnityEngine;

public abstract class GenericEventMission : IUIMission, IMission
{
    public abstract string NameKey { get; }

    public abstract string Name { get; }

    public abstract string Description { get; }

    public abstract Sprite Picture { get; }

    public abstract void StartMission();

    public string MissionId { get; set; }

    /// <summary>
    /// Sequence: sun down, a 1 s wait, the loading bubble. loadingCallback runs while the screen is
    /// shown; after the bubble ends the sun comes up and finishedCallback follows 1.2 s later.
    /// </summary>
    protected void DoAfterLoadingScreen(Action finishedCallback, Action loadingCallback = null)
    {
        BaseOverlayController instance = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseOverlayController>();
        instance.SunDown(false);
        DOVirtual.DelayedCall(1f, delegate
        {
            TransitionManager instance2 = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TransitionManager>();
            instance2.SetLoadingBubble(null, delegate
            {
                instance.SunUp();
                DOVirtual.DelayedCall(1.2f, delegate
                {
                    finishedCallback();
                });
            });
            instance2.RegisterActionForLoadingScreen(delegate (Action callback)
            {
                loadingCallback?.Invoke();
                // The callback must always be called, or the loading screen never moves on.
                callback();
            });
        });
    }
}
