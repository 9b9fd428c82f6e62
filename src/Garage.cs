/*
 * Marks a SpecialBuilding subtype that adds no members.
 */
using UnityEngine;

public class Garage : SpecialBuilding
{
}
