// Marks a component whose model the UI stencil masks (PrefabLoader).
public interface IModelStencilable
{
}
