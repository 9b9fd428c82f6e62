using UnityEngine;

[CreateAssetMenu(fileName = "ZombieTypeList", menuName = "Zombies/Zombie Type List")]
public class ZombieTypeList : AbstractScriptableObjectDatabase
{
}
