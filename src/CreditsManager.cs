/*
 * Runs an in-game credits sequence that moves the camera from character to character. Start
 * shuffles the credits, records the camera's starting position, rotation and zoom, then calls
 * Finish to set that baseline view. InitiateCredits starts a coroutine that focuses, rotates and
 * zooms on each credit in turn and restarts itself at the end, so it cycles until Finish or
 * another InitiateCredits stops all coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class GameCredit
{
    public string PersonName;
    public string[] Credits;
    public Transform InGameCharacter;
    public Sprite CharacterSprite;
    public float FocusRotation;
    public float FocusZoom;
    /// <summary>
    /// A value of zero or less uses the manager's focusTime instead.
    /// </summary>
    public float OverrideFocusTime = -1;
}

public class CreditsManager : MonoBehaviour
{
    Vector3 rotation = Vector3.zero;

    [SerializeField] Transform originTarget;
    float originRotation, originZoom;

    [SerializeField] GameCredit[] deadlyDaysCredits;

    [SerializeField] float focusTime = 3f;
    [SerializeField] float zoomDuration = 0.5f;
    [SerializeField] Ease zoomEaseType;

    Camera cam;
    ProCamera2D proCam;

    [SerializeField] GameObject[] thingsToHide;
    [SerializeField] GameObject[] thingsToShow;

    CreditDisplay creditDisplay;
    void Start()
    {
        // Each element gets a random key from 0 to Length-1 and is sorted by it; elements with
        // equal keys keep their old order.
        deadlyDaysCredits = deadlyDaysCredits.OrderBy(c => UnityEngine.Random.Range(0, deadlyDaysCredits.Length)).ToArray();

        cam = Camera.main;
        proCam = cam.GetComponent<ProCamera2D>();

        // originTarget takes the camera's current position so Finish can point the camera back at
        // it.
        originTarget.transform.position = cam.transform.position;
        originRotation = cam.transform.eulerAngles.z;
        originZoom = cam.orthographicSize;

        SetObjectsVisibility(true);

        Finish();
    }

    public void InitiateCredits()
    {
        StopAllCoroutines();
        StartCoroutine(ShowAllCreditsRoutine());
    }

    void SetObjectsVisibility(bool state)
    {
        // Passing true activates thingsToHide and deactivates thingsToShow; false does the
        // reverse.
        foreach (GameObject item in thingsToHide)
        {
            item.SetActive(state);
        }

        foreach (GameObject item in thingsToShow)
        {
            item.SetActive(!state);
        }
    }

    IEnumerator ShowAllCreditsRoutine()
    {
        SetObjectsVisibility(false);

        for (int i = 0; i < deadlyDaysCredits.Length; i++)
        {
            GameCredit credit = deadlyDaysCredits[i];

            FocusOnCredit(credit);

            RotateCamera(credit.FocusRotation);

            cam.DOOrthoSize(credit.FocusZoom, zoomDuration).SetEase(zoomEaseType);

            if (credit.OverrideFocusTime > 0)
            {
                yield return new WaitForSeconds(credit.OverrideFocusTime);
            }
            else
            {
                yield return new WaitForSeconds(focusTime);
            }
        }

        // Restarting from here loops the credits; StopAllCoroutines in Finish or InitiateCredits
        // ends the loop.
        StartCoroutine(ShowAllCreditsRoutine());
    }

    void FocusOnCredit(GameCredit credit)
    {
        proCam.RemoveAllCameraTargets(0);
        proCam.AddCameraTarget(credit.InGameCharacter);

        if(creditDisplay == null)
        {
            // The display is looked up lazily and cached; without one the camera still moves but
            // no text is set.
            creditDisplay = FindObjectOfType<CreditDisplay>();
        }

        if(creditDisplay != null)
        {
            creditDisplay.SetCredit(credit);
        }
    }

    void RotateCamera(float targetRotation)
    {
        rotation.z = targetRotation;
        cam.transform.DORotate(rotation, zoomDuration).SetEase(zoomEaseType);
    }

    public void Finish()
    {
        StopAllCoroutines();

        SetObjectsVisibility(true);

        proCam.RemoveAllCameraTargets();
        proCam.AddCameraTarget(originTarget);

        RotateCamera(originRotation);

        cam.DOOrthoSize(originZoom, zoomDuration).SetEase(zoomEaseType);
    }
}
