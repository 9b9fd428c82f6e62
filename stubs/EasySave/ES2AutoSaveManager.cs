// Easy Save 2 stand-in: ES2AutoSaveManager, the scene component of ES2's auto save (plain stand-in).
using UnityEngine;

public partial class ES2AutoSaveManager : MonoBehaviour
{
}
