/*
 * Base asset for an effect that is applied to and removed from one character at a time. Subclasses
 * implement the two abstract methods, and this class supplies the localized name, icon, a
 * placeholder description and a stored GUID.
 */
using UnityEngine;

public abstract class AbstractCharacterBoostEffect : ScriptableObject, IScriptableObjectGUID, IEncyclopediaEntry
{
    [HideInInspector]
    [SerializeField]
    private string guid;

    [SerializeField]
    private string name;

    [SerializeField]
    private Sprite icon;

    public string Name => Loca.Get(name);

    public Sprite Icon => icon;

    public virtual string Description => "No description";

    public string GUID => guid;
    /// <summary>
    /// Id is the raw name key, unlike Name, which passes it through Loca.Get.
    /// </summary>
    public string Id => name;

    public void __SetGUID(string guid)
    {
        this.guid = guid;
    }

    public abstract void ActivateBoostForCharacter(CharacterBehaviour character);
    public abstract void DisableBoostForCharacter(CharacterBehaviour character);

}
