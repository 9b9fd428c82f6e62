/*
 * Category asset whose entries come from an assigned object list, read as IEncyclopediaEntry on
 * each Contents access.
 */
using UnityEngine;

[CreateAssetMenu(menuName="RA/Encyclopedia/Generic Category")]
public class GenericEncyclopediaCategory : EncyclopediaCategory
{
    [SerializeField]
    private AbstractScriptableObjectList contents;

    public override IEncyclopediaEntry[] Contents
    {
        get => contents.Objects<IEncyclopediaEntry>();
    }
}
