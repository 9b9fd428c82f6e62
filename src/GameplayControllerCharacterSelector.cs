/*
 * Lets a joystick player pause the game and pick a character from the character panel while a wave
 * runs. Pressing the select button enters selectable mode: it disables the shoot-at-player target,
 * turns off camera movement, makes the panel icons selectable, requests a pause and focuses the
 * first icon with wrap-around navigation. Releasing the button, or the teacher bubble expanding,
 * deselects and leaves the mode. Wave and game events keep waveRunning current.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

public class GameplayControllerCharacterSelector : MonoBehaviour
{
    private readonly Int32 buttonKey = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.GameplaycharacterSelect);

    [SerializeField]
    private Boolean pauseWhenActive;

    PauseManager pauseManager;
    InputInformation inputInformation;

    InputAxisCameraMovement cameraMovement;

    GUIStateManager guiStateManager;
    RAGameManager gameManager;

    CharacterPanel characterPanel;
    PauseMenu pausePanel;
    MerchantPanel merchantPanel;
    TeacherBubble teacherBubble;

    public CharacterPortrait selectedCharacter;

    private Boolean active;
    public Boolean Active { get { return active; } }

    /// <summary>
    /// Gates Update, SelectCharacter and DeselectCharacter; it is set by WaveStarted and cleared
    /// when a wave is won or the game ends.
    /// </summary>
    private Boolean waveRunning;

    private void Awake()
    {
        pauseManager = GameObjectSingleton<PauseManager>.Instance;
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;

        characterPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>();
        pausePanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<PauseMenu>();
        merchantPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantPanel>();
        cameraMovement = FindObjectOfType<InputAxisCameraMovement>();

        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += WaveStarted;
        gameManager.WaveWon += WaveWon;
        gameManager.GameFinished += GameFinished;
        teacherBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TeacherBubble>();
    }

    private void OnDestroy()
    {
        if (pauseManager != null)
        {
            pauseManager.RemovePauseRequest(this);
        }

        if (gameManager == null)
        {
            return;
        }

        gameManager.WaveStarted -= WaveStarted;
        gameManager.WaveWon -= WaveWon;
        gameManager.GameFinished -= GameFinished;
    }

    void WaveStarted(Int32 waveNumber)
    {
        waveRunning = true;
    }

    void WaveWon(Int32 waveNumber)
    {
        // Deselecting must come before waveRunning is cleared, because DeselectCharacter returns
        // early once waveRunning is false.
        DeselectCharacter();
        CancelSelectableMode();
        waveRunning = false;
    }

    void GameFinished(Boolean won)
    {
        DeselectCharacter();
        CancelSelectableMode();
        waveRunning = false;
    }

    public void SelectCharacter(CharacterPortrait character)
    {
        // Selection is joystick-only and is ignored outside a wave or while the teacher bubble is
        // open.
        if (!waveRunning || !inputInformation.UsingJoystick)
        {
            return;
        }

        if (teacherBubble != null && teacherBubble.IsExpanded)
        {
            return;
        }

        // Resets the previous portrait's heal button before the new portrait's button is marked
        // ready.
        DeselectCharacter();
        selectedCharacter = character;

        PortraitHealButton healButton = selectedCharacter.GetComponentInChildren<PortraitHealButton>();
        if (healButton != null)
        {
            healButton.SetReady();
        }
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ZoomToBase>().TemporaryZoomTo(selectedCharacter.CharacterReference.OnGridPosition);
    }

    private void DeselectCharacter()
    {
        if (!waveRunning || !inputInformation.UsingJoystick)
        {
            return;
        }

        if (selectedCharacter != null)
        {
            PortraitHealButton healButton = selectedCharacter.GetComponentInChildren<PortraitHealButton>();
            if (healButton != null)
            {
                healButton.SetNotReady();
            }
        }
        selectedCharacter = null;
    }

    private void ActivateSelectableMode()
    {
        // Entering is refused while the pause menu, merchant panel or teacher bubble is open, so
        // no pause request is made in those cases.
        if (pausePanel.IsExpanded || merchantPanel.IsExpanded)
        {
            return;
        }

        if (teacherBubble != null && teacherBubble.IsExpanded)
        {
            return;
        }

        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ShootAtPlayerTarget>().ForceDisable();

        SetActive(true);
        // The pause request is keyed on this component, so CancelSelectableMode and OnDestroy
        // withdraw this same request.
        pauseManager.RequestPause(this);

        SetUpWrapping(characterPanel.SpawnedItems);

        // Requires at least one spawned icon, because SetUpWrapping also indexes the first and
        // last entries.
        characterPanel.SpawnedItems[0].MyButton.Select();
    }

    private void CancelSelectableMode()
    {
        SetActive(false);
        pauseManager.RemovePauseRequest(this);
    }

    private void SetActive(Boolean _active)
    {
        active = _active;
        cameraMovement.enabled = !active;
        characterPanel.SelectableChildren = active;
    }

    protected void Update()
    {
        if (!waveRunning)
        {
            return;
        }

        if (active)
        {
            // The mode opens on button press and closes on release, so the selection lasts only
            // while the button is held.
            if (inputInformation.GetButtonUp(buttonKey) || (teacherBubble != null && teacherBubble.IsExpanded))
            {
                DeselectCharacter();
                CancelSelectableMode();
            }
        }
        else
        {
            if (inputInformation.GetButtonDown(buttonKey))
            {
                ActivateSelectableMode();
            }
        }
    }

    /// <summary>
    /// Joins the ends of the vertical list so Up on the first icon goes to the last and Down on the
    /// last goes to the first, and clears every Left link. With a single icon, first and last are
    /// the same button, so its Up and Down both point to itself.
    /// </summary>
    private void SetUpWrapping(List<AbstractSelectableIcon> icons)
    {
        AbstractSelectableIcon firstIcon = icons[0];
        AbstractSelectableIcon lastIcon = icons[icons.Count - 1];

        Navigation nav = firstIcon.MyButton.navigation;
        nav.selectOnUp = lastIcon.MyButton;
        firstIcon.MyButton.navigation = nav;

        Navigation navLast = lastIcon.MyButton.navigation;
        navLast.selectOnDown = firstIcon.MyButton;
        lastIcon.MyButton.navigation = navLast;

        foreach (var abstractSelectableIcon in icons)
        {
            Navigation navigation = abstractSelectableIcon.MyButton.navigation;
            navigation.selectOnLeft = null;
            abstractSelectableIcon.MyButton.navigation = navigation;
        }
    }
}
