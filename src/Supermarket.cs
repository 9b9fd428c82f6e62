/*
 * SpecialBuilding subclass with no members; HouseObjectiveMarker skips the house objective when
 * one is present.
 */
using UnityEngine;

public sealed class Supermarket : SpecialBuilding
{
}
