/*
 * Flashes its sprite at random intervals between minTime and maxTime. Each flash sets alpha to 1
 * and plays the thunder sound, and Update then lowers alpha by flashFadeSpeed per second until it
 * reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public sealed class Gewitter : MonoBehaviour {

    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private float minTime;

    [SerializeField]
    private float maxTime;

    [SerializeField]
    private float flashFadeSpeed;

 

    [SerializeField]
    private VariableSound thunderSound;
    
    private Boolean flashFading = false;

 

void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(flash());
       
    }

    IEnumerator flash()
    {
       
        // Each flash starts a new coroutine for the next wait, so the cycle repeats as long as the
        // object stays active.
        yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime));
      
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
        flashFading = true;
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(thunderSound);
        StartCoroutine(flash());

    }

    void Update ()
    {
        if (flashFading == true)
        {
            float alpha = spriteRenderer.color.a;
            alpha -= Time.deltaTime * flashFadeSpeed;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);

            if (alpha <= 0)
            {
                flashFading = false;
            }

        }

    }

 
}
