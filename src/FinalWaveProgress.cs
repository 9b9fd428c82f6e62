/*
 * Holds the final wave's progress, which changes only through SetProgress; its lifecycle methods
 * are empty and its text is fixed.
 */
using System;
using UnityEngine;

public class FinalWaveProgress : IWaveProgress
{
    private float progress;
    public void StartWaveProgress()
    {

    }

    public void Cleanup()
    {

    }

    public float Progress => progress;

    public void SetProgress(float value)
    {
        progress = value;
    }

    public string ProgressRepresentation => "0";
}
