/*
 * Single OnUpdate hook for objects ticked by an outside caller.
 */
using UnityEngine;

public interface IUpdatable
{
    void OnUpdate();
}
