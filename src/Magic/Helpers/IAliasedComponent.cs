/*
 * Contract for components that expose a read-only string Alias.
 */
namespace Magic.Helpers
{
    public interface IAliasedComponent
    {
        string Alias { get; }
    }
}
