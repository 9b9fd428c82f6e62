/// <summary>
/// The main scene's interface states under the names older callers use, as GUIState values.
/// </summary>
public static class MainSceneState
{
    /// <summary>
    /// The base screen with its panels, where the in-game interface takes input.
    /// </summary>
    public const GUIState InGameUIActive = GUIState.Base;
}
