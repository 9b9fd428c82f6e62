/*
 * Fades sprite layers in and out according to the main camera's height. Each segment is a vertical
 * band between two threshold transforms. Every frame, Update tests the camera's y against each
 * band and its neighbours, then passes an alpha and a below-camera flag to SetAlpha, which writes
 * them into the sprites' colour alpha. The neighbour checks treat segments[i-1] as the band below
 * and segments[i+1] as the band above, so the array should run from bottom to top. Start must
 * cache the camera transform before Update runs.
 */
using System;
using UnityEngine;

public class FactoryCameraTransition : MonoBehaviour
{
    [Serializable]
    public class TransitionSegment
    {
        /// <summary>
        /// Faded by every branch of Update.
        /// </summary>
        public SpriteRenderer[] renderers;
        /// <summary>
        /// Receive the segment's alpha only when SetAlpha is told the segment is below the camera;
        /// otherwise they are held at alpha 0.
        /// </summary>
        public SpriteRenderer[] renderersWhenBelowCamera;
        public Transform topThreshholdTransform;
        public Transform bottomThreshholdTransform;

        /// <summary>
        /// Read from the transforms on each access, so moving a threshold object in the scene moves
        /// the band on the next frame.
        /// </summary>
        public float worldTopThreshhold
        {
            get
            {
                return topThreshholdTransform.position.y;
            }
        }

        public float worldbottomThreshhold
        {
            get
            {
                return bottomThreshholdTransform.position.y;
            }
        }
    }

    [SerializeField] private TransitionSegment[] segments;
    
    /// <summary>
    /// Cached once in Start and read by every Update, so a main camera must exist when Start runs.
    /// </summary>
    private Transform camTransform;

    // Start is called before the first frame update
    void Start()
    {
        camTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the first matching branch runs for each segment. Inside the band gives 0, between
        // this band and a neighbour gives an interpolated alpha, and anywhere else gives 1.
        for (int i = 0; i < segments.Length; i++)
        {
            // if inside of range, update alpha of every sprite of this range to 0
            if (camTransform.transform.position.y >= segments[i].worldbottomThreshhold && camTransform.transform.position.y <= segments[i].worldTopThreshhold)
            {
                foreach (var rend in segments[i].renderers)
                {
                    var col = rend.color;
                    col.a = 0;
                    rend.color = col;
                }
                SetAlpha(segments[i], 0, false);
            }
            // if camera is below segment but above previous one, update alpha from 1, to 0 continously
            else if (i != 0
                     && camTransform.transform.position.y < segments[i].worldbottomThreshhold && camTransform.transform.position.y > segments[i-1].worldTopThreshhold)
            {
                // Here the camera sits in the gap between the previous band's top and this band's
                // bottom. The strict inequalities mean top < bottom, so the division below can't
                // be by zero.
                float bottom = segments[i].worldbottomThreshhold;
                float top = segments[i-1].worldTopThreshhold;

                // With ordered thresholds, both tests fail in this branch, so SetAlpha zeroes the
                // below-camera renderers while the band fades.
                bool belowCam = camTransform.transform.position.y > segments[i].worldTopThreshhold ||
                                (i != 0 && camTransform.transform.position.y < segments[i - 1].worldbottomThreshhold);
                
                // Example: top = 10, bottom = 20, y = 15 gives (15 - 20) / (10 - 20) = 0.5. The
                // alpha rises toward 1 as the camera nears the lower band.
                float alpha = Mathf.Clamp01((camTransform.position.y - bottom) / (top - bottom));
                SetAlpha(segments[i], alpha, belowCam );
            }
            // if camera is above segment, but below the next one, update alpha from 0, to 1 continously
            else if (i != segments.Length -1
                     && camTransform.transform.position.y > segments[i].worldTopThreshhold && camTransform.transform.position.y < segments[i+1].worldbottomThreshhold)
            {
                float top = segments[i].worldTopThreshhold;
                float bottom = segments[i+1].worldbottomThreshhold;
                
                // The camera is above this band's top here, so the first test holds and the
                // below-camera renderers fade along with the rest.
                bool belowCam = camTransform.transform.position.y > segments[i].worldTopThreshhold ||
                                (i != 0 && camTransform.transform.position.y < segments[i - 1].worldbottomThreshhold);
                
                // Example: top = 20, next bottom = 30, y = 22 gives 2 / 10 = 0.2. In the same gap,
                // segment i+1 takes the previous branch with (22 - 30) / (20 - 30) = 0.8, so the
                // two alphas always sum to 1.
                float alpha = Mathf.Clamp01((camTransform.position.y - top) / (bottom - top));
                SetAlpha(segments[i], alpha, belowCam);
            }
            else
            {
                // The camera is away from this band and its gaps, so the segment is fully shown.
                // Its below-camera renderers show only when the band lies under the camera.
                bool belowCam = camTransform.transform.position.y > segments[i].worldTopThreshhold ||
                                (i != 0 && camTransform.transform.position.y < segments[i - 1].worldbottomThreshhold);
             
                SetAlpha(segments[i], 1, belowCam);
            }
        }
    }
    
    /// <summary>
    /// Writes only the alpha channel, keeping each renderer's RGB.
    /// </summary>
    void SetAlpha(TransitionSegment segment, float targetAlpha, bool belowCamera)
    {
        foreach (var rend in segment.renderers)
        {
            var col = rend.color;
            col.a = targetAlpha;
            rend.color = col;
        }
        // Without belowCamera these renderers are forced to 0, whatever targetAlpha is.
        foreach (var rend in segment.renderersWhenBelowCamera)
        {
            if (belowCamera)
            {
                var col = rend.color;
                col.a = targetAlpha;
                rend.color = col;
            }
            else
            {
                var col = rend.color;
                col.a = 0;
                rend.color = col;
            }
        }
    }
}
