/*
 * Makes the logo flicker forever. After a random wait between minInitialTime and maxInitialTime it
 * shows the twitch sprite, then after a random wait between minTwitchTime and maxTwitchTime it
 * switches back to the initial sprite. Each switch plays its sound when one is assigned. With the
 * defaults, the logo rests 0.25 to 10 seconds and twitches for 0.05 to 0.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLogoSwitch : MonoBehaviour
{

    [SerializeField] private float minInitialTime = .25f;
    [SerializeField] private float maxInitialTime = 10f;
    [SerializeField] private float minTwitchTime = .05f;
    [SerializeField] private float maxTwitchTime = .5f;

    [SerializeField, Header("Initial")] private Sprite initial;
    [SerializeField] private VariableSound soundOnInitial;

    [SerializeField, Header("Twitch")] private Sprite twitch;
    [SerializeField] private VariableSound soundOnTwitch;

    [SerializeField, Header("Image Field")] private Image image;

    private void Start()
    {
        StartCoroutine(twitchRoutine());
    }

    private IEnumerator twitchRoutine()
    {
        // The sound spawner is fetched once, when the routine starts.
        var soundSpawner = GameObjectSingleton<SoundSpawner>.Instance;

        while (true)
        {
            // INITIAL

            // Wait random time
            yield return new WaitForSeconds(Random.Range(minInitialTime, maxInitialTime));

            // Twitch
            // Switch to the twitch icon and play the sound
            image.sprite = twitch;
            if (soundOnTwitch != null) soundSpawner.PlaySound(soundOnTwitch);

            // Wait until we roll back
            yield return new WaitForSeconds(Random.Range(minTwitchTime, maxTwitchTime));

            // back to initial
            image.sprite = initial;
            if (soundOnInitial != null) soundSpawner.PlaySound(soundOnInitial);
        }
    }
}
