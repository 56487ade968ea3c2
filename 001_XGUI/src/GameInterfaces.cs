/*
 * Interfaces for stencil handling on a game object, for pools reporting their counts, type and
 * collection, and for clearing events.
 */
using System.Collections;
using UnityEngine;

public interface IModelStencil
{
    int StencilRef { get; }

    void TryGetRendererNdoProcess(GameObject gobj, int stencilComp);
}

public interface PoolInterface
{
    int countActive { get; }

    int countInactive { get; }

    System.Type objectType { get; }

    ICollection collection { get; }
}

internal interface XIEvent
{
    void ClearEvent();
}
