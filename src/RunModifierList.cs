/*
 * An empty subclass of AbstractScriptableObjectDatabase that adds no members of its own.
 */
using UnityEngine;

public class RunModifierList : AbstractScriptableObjectDatabase {}
