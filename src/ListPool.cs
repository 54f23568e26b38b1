/*
 * Lends reusable List<T> instances from one static pool per element type T through Get and
 * Release, giving the pool a clearing action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

internal static class ListPool<T>
{
    // Object pool to avoid allocations.
    private static readonly VEObjectPool<List<T>> s_ListPool = new VEObjectPool<List<T>>(null, l => l.Clear());
    
    public static List<T> Get()
    {
        return s_ListPool.Get();
    }

    public static void Release(List<T> toRelease)
    {
        s_ListPool.Release(toRelease);
    }
}
