/*
 * Jobs 9, 10 and 11: notice panel, credits and waiting bonus.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void NoticeCreditsBonusJobs()
    {
    }
}
