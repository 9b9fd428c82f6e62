/*
 * Exposes whether a renderer is visible as a public flag. While enabled, each instance registers
 * with the shared IsVisibleExecuter, which updates Visible. If no renderer is assigned, it uses
 * the one on its own GameObject.
 */
using UnityEngine;

public class IsVisible : MonoBehaviour
{
    public Renderer rendererToCheck;
    public bool Visible;

    void Awake()
    {
        if(rendererToCheck == null)
        {
            rendererToCheck = GetComponent<Renderer>();
        }
    }

    void OnEnable()
    {
        if(rendererToCheck == null)
        {
            rendererToCheck = GetComponent<Renderer>();
        }

        GameObjectSingleton<IsVisibleExecuter>.Instance.Register(this);
    }

    private void OnDisable()
    {
        GameObjectSingleton<IsVisibleExecuter>.Instance.Deregister(this);
    }
}
