/*
 * Plays a Gif asset's frames into an Image with a coroutine that starts on enable and stops on
 * disable. SetGif swaps the asset, sets the layout height from the first frame, shows that frame
 * and restarts playback if the object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GifPlayer : MonoBehaviour
{
    [SerializeField]
    private Gif gifToPlay;
    [SerializeField]
    private Image playArea;

    private LayoutElement layoutElement;

    private bool playing;

    private void OnEnable()
    {
        StartPlaying();
    }

    private void OnDisable()
    {
        StopPlaying();
    }

    private void StartPlaying()
    {
        // Stops any running playback first, so only one PlayingRoutine runs at a time.
        StopPlaying();

        // A single-frame gif starts no coroutine; the image keeps whatever sprite it already has.
        if(gifToPlay.Frames.Length == 1)
        {
            return;
        }

        playing = true;
        
        StartCoroutine(PlayingRoutine());
    }

    private void StopPlaying()
    {
        playing = false;
        StopAllCoroutines();
    }

    public void SetGif(Gif gif)
    {
        gifToPlay = gif;

        layoutElement = GetComponent<LayoutElement>();

        var initialFrame = gifToPlay.Frames[0].rect;

        // The preferred height is 23% of the first frame's pixel height; a 400 px frame gives 92.
        layoutElement.preferredHeight = Mathf.RoundToInt(initialFrame.size.y * 0.23f);

        playArea.sprite = null;
        playArea.sprite = gifToPlay.Frames[0];
        playArea.SetNativeSize();

        if (gameObject.activeInHierarchy)
        {
            StartPlaying();
        }
    } 

    IEnumerator PlayingRoutine()
    {
        // A FrameRate of 10 gives a 0.1 s delay. Waiting in real time keeps playback going while
        // time scale is zero.
        var frameDelayTime = 1f / gifToPlay.FrameRate;

        var index = 0;

        while (playing)
        {
            playArea.sprite = null;
            playArea.sprite = gifToPlay.Frames[index];

            yield return new WaitForSecondsRealtime(frameDelayTime);

            index++;
            // After the last frame a looping gif starts again at 0; otherwise the loop ends and
            // the last frame stays shown.
            if(index >= gifToPlay.Frames.Length)
            {
                if (gifToPlay.Loop)
                    index = 0;
                else
                    playing = false;
            }
        }
    }
}
