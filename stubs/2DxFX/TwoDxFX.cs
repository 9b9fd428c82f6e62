// 2DxFX shader effects stand-in: the effect components keep the shader values set on them (plain stand-in).
using UnityEngine;

public partial class _2dxFX_NewTeleportation2 : MonoBehaviour
{
    public float _Fade;
}

public partial class _2dxFX_DesintegrationFX : MonoBehaviour
{
    public float Desintegration;
}
