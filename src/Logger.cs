/*
 * Writes messages to the Unity console, each method adding its own bracketed tag.
 */
using UnityEngine;

public static class Logger
{
    public static void vGb(string message)
    {
        Debug.Log("[gb] " + message);
    }

    public static void vAds(string message)
    {
        Debug.Log("[ads] " + message);
    }
}
