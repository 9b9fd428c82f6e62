/*
 * Plain C# class, not a component, with Setup, Cleanup and CheckInUpdate calls around a Rewired
 * player.
 */
using UnityEngine;
using Rewired;

public class SwitchControllerAppletManager
{
    bool selectingWithApplet = false;

    int frameSkipsBeforeCallingControllApplet;

    Player player;

    public void Setup(Player _player)
    {
    }

    public void Cleanup()
    {
    }

    public void CheckInUpdate()
    {

    }
}
