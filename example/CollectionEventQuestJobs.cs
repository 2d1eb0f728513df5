/*
 * Jobs 5, 6 and 7: collection, event popup and quests.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void CollectionEventQuestJobs()
    {
    }
}
