/*
 * Points a spawned object's ITargetSetter at the truck or, in a final wave mission past the first
 * room, at the final wave's last spawn point.
 */
using UnityEngine;

public class SetTargetToTruck : MonoBehaviour
{
    [SerializeField]
    private SurvivorTruck truck;
    public void SetTargetWhereTruckIs(GameObject go)
    {
        Vector3 TargetPosition = truck.transform.position;

        if (RAGameManager.FindInstance().MissionManager.SelectedMission is FinalWaveMission && GameObjectSingleton<FinalWaveController>.Instance.RoomIndex > 0)
            TargetPosition = GameObjectSingleton<FinalWaveController>.Instance.LastSpawnPoint;

        ITargetSetter setter = go.GetComponent<ITargetSetter>();
        // Objects without an ITargetSetter are left alone.
        setter?.SetTarget(TargetPosition);
    }
}
