/*
 * Jobs 3, 4 and 8: character stat popup, roster and promotion animation.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void CharacterJobs()
    {
    }
}
