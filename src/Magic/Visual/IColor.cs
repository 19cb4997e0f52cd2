/*
 * Contract exposing a read-write Unity Color property named myColor.
 */
namespace Magic.Visual
{
    using UnityEngine;

    public interface IColor
    {
        Color myColor { get; set; }
    }
}
