/*
 * Abstract base for event missions. It supplies the shared sunset, loading-screen and sunrise
 * sequence through DoAfterLoadingScreen; subclasses provide the name, description, picture and
 * StartMission.
 */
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
    /// Lowers the sun, waits 1 s, then registers two hooks with the TransitionManager. The
    /// loading-bubble callback raises the sun and runs finishedCallback 1.2 s later. The
    /// loading-screen action runs the optional loadingCallback and then invokes the callback it was
    /// handed, even when loadingCallback is null.
    /// </summary>
    protected void DoAfterLoadingScreen(Action finishedCallback, Action loadingCallback = null)
    {
        BaseOverlayController baseOverlay = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseOverlayController>();
        baseOverlay.SunDown(false);
        DOVirtual.DelayedCall(1f, delegate
        {
            TransitionManager transitionManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TransitionManager>();
            transitionManager.SetLoadingBubble(null, delegate
            {
                baseOverlay.SunUp();
                DOVirtual.DelayedCall(1.2f, delegate
                {
                    finishedCallback();
                });
            });
            transitionManager.RegisterActionForLoadingScreen(delegate (Action callback)
            {
                loadingCallback?.Invoke();
                callback();
            });
        });
    }
}
