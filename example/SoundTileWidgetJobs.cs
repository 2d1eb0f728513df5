/*
 * Jobs 12, 13 and 14: sound, item tiles and small widgets.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void SoundTileWidgetJobs()
    {
    }
}
