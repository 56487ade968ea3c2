// Stand-in for UIEffect (the Coffee.UIExtensions UI effect package, not available here): ParameterTexture, which the
// game's copy of the package's types names; nothing uses its members.
namespace Coffee.UIExtensions
{
    public class ParameterTexture
    {
    }
}
