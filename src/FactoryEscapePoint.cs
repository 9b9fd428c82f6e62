/*
 * Has no members; adding it to a GameObject only tags that object.
 */
using UnityEngine;

public class FactoryEscapePoint : MonoBehaviour
{
}
