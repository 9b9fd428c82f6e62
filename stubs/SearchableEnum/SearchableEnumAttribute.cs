// SearchableEnum stand-in: the inspector attribute for a searchable enum drop-down (plain stand-in).
using UnityEngine;

namespace RoboRyanTron.SearchableEnum
{
    public class SearchableEnumAttribute : PropertyAttribute
    {
    }
}
