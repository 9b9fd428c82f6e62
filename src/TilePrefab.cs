/*
 * Scene object for one tile type. Its side connections are matched during generation, and its
 * joiners switch child objects when a side is joined. After generation, joiner objects left
 * inactive are destroyed, and border tiles can strip their playable components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TilePrefab : MonoBehaviour
{
    public List<ConnectionSpecification> Connections;
    public List<TileJoiner> joiners;
    public int TileWidth = 1;
    public int TileHeight = 1;
    
    /// <summary>
    /// Shows the ShowOnJoin objects and hides the HideOnJoin objects of every joiner on that side.
    /// </summary>
    public void Join(Direction direction)
    {
        var connectionJoiners = joiners.Where(t => t.direction == direction).ToArray();
        foreach (var connectionJoiner in connectionJoiners)
        {
            foreach (var gameObjectToActivate in connectionJoiner.ShowOnJoin)
            {
                gameObjectToActivate.SetActive(true);
            }
            
            foreach (var gameObjectToDeactivate in connectionJoiner.HideOnJoin)
            {
                gameObjectToDeactivate.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys any joiner object left inactive, so only the variant chosen for each side remains.
    /// </summary>
    public void CleanUpUnusedConnections()
    {
        foreach (var joiner in joiners)
        {
            foreach (var item in joiner.ShowOnJoin)
            {
                if (!item.activeSelf)
                {
                    Destroy(item);
                }
            }
            
            foreach (var item in joiner.HideOnJoin)
            {
                if (!item.activeSelf)
                {
                    Destroy(item);
                }
            }
        }
    }

    /// <summary>
    /// Removes all elements that depend on the game being started
    /// </summary>
    public void RemovePlayableElements()
    {
        var components = GetComponentsInChildren<IPlayableMapRequired>();
        foreach (var component in components)
        {
            var monobehaviour = component as MonoBehaviour;
            if (monobehaviour == null)
            {
                continue;
            }

            // The component decides whether its whole object is destroyed or only the component
            // itself.
            if (component.DestroyWholeGameObjectWhenNotPlayable)
            {
                Destroy(monobehaviour.gameObject);
                continue;
            }
                
            Destroy(monobehaviour);
        }
    }
}
