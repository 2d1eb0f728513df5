/*
 * Job 2: the bear-point card draw.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void BearPointDraw()
    {
    }
}
