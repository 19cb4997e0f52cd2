/*
 * Contract exposing the array of Types an implementer reports as compatible.
 */
namespace Magic.Helpers
{
    using System;

    public interface IUseReference
    {
        Type[] CompatibleTypes { get; }
    }
}
