/// <summary>
/// Reports whether a renderer is visible.
/// </summary>
public interface IVisibilityCheck
{
	bool RendererVisible { get; }
}
