/*
 * Holds a character's display name and skin id, which are filled from a skin definition at
 * construction. When TwitchSetting and TwitchUseViewerNamesSetting are both active, the name comes
 * from the viewer name puller. Otherwise, or when the puller has no name, it comes from the skin's
 * generators.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class CharacterRepresentation
{
    [SerializeField]
    private string firstName;

    [SerializeField]
    private string lastName;

    [SerializeField]
    private string skinId;

    public CharacterRepresentation()
    {

    }

    public CharacterRepresentation(CharacterSkinDefinition skinDefinition)
    {
        // LoadSkin runs before either naming path, so skinId is set whichever path is taken.
        LoadSkin(skinDefinition);

        if (TwitchSetting.Active && TwitchUseViewerNamesSetting.Active)
        {
            pickViewerName(skinDefinition);
        }
        else
        {
            pickRandomName(skinDefinition);
        }

    }

    private void pickViewerName(CharacterSkinDefinition skinDefinition)
    {
        string name = GameObjectSingleton<ViewerNamePuller>.Instance.GetRandomViewerName();

        if (name == null)
        {
            pickRandomName(skinDefinition);
            return;
        }

        firstName = name;
        // A viewer name fills only the first name, so Fullname and Name end with a trailing space.
        lastName = "";
    }

    private void pickRandomName(CharacterSkinDefinition skinDefinition)
    {
        firstName = skinDefinition.GenerateFirstName();
        lastName = skinDefinition.GenerateLastName();
    }
    public string FirstName => firstName;

    public string LastName => lastName;

    public string SkinId => skinId;

    /// <summary>
    /// This auto-property is not a serialized field, so only skinId is kept across Unity
    /// serialization; Skin has to be set again through LoadSkin.
    /// </summary>
    public CharacterSkinDefinition Skin { get; private set; }

    public void LoadSkin(CharacterSkinDefinition skin)
    {
        Skin = skin;
        skinId = skin.Id;
    }

    public string Fullname => FirstName + " " + LastName;

    public string Name => FirstName + " " + LastName;
}
