/*
 * With self-loading on, loads the main menu after delay seconds or on the first key press.
 * StartLoading loads it directly regardless of that setting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class DelayedLoadMenu : MonoBehaviour
{
    [SerializeField]
    private bool useSelfLoading = true;

    [SerializeField]
    private float delay;


    private bool isLoading = false;

    private IEnumerator Start()
    {
        if (!useSelfLoading)
            yield break;

        yield return new WaitForSeconds(delay);
        MainMenuLoader.LoadMainMenu();
    }

    private void Update()
    {
        if (!useSelfLoading)
            return;

        if (isLoading)
            return;

        if (!Input.anyKeyDown)
            return;

        // Set before loading so that key presses in later frames do not start another load.
        isLoading = true;
        StartLoading();
    }

    public void StartLoading()
    {
        MainMenuLoader.LoadMainMenu();
    }
}
