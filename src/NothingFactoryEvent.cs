/*
 * Room event whose LoadRoom and UnloadRoom do nothing, so choosing it adds no behaviour.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Tile MapGen/Factory Room/Nothing")]
public class NothingFactoryEvent : AbstractFactoryEventRoom
{
    public override void LoadRoom()
    {
        
    }

    public override void UnloadRoom()
    {
        
    }
}
