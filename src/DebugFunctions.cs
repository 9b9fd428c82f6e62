/*
 * Holds inspector-assigned references to energy types, inventories, GUI canvases and a
 * cancel-mission button, with no methods.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class DebugFunctions : MonoBehaviour
{

    [SerializeField] private EnergyType red, green, blue, basic;
    [SerializeField] private Inventory weapon, item, power;
    [SerializeField] private Canvas[] gui;
    [SerializeField] private GameObject cancelMissionButton;
}
