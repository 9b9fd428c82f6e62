/*
 * On start, sets the attached Image to fully transparent black and starts a coroutine that loops
 * forever, waiting a random one to ten seconds each pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuBloodDrop : MonoBehaviour
{

    private Vector3 initialPosition;
    private Image image;

    private void Start()
    {
        image = GetComponent<Image>();
        image.color = new Color(0, 0, 0, 0);

        StartCoroutine(bloodRoutine());
    }

    private IEnumerator bloodRoutine()
    {

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 10f));
        }
    }
}
