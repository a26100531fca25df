/*
 * Shares one static ten-entry RaycastHit2D array across all callers.
 */
using UnityEngine;

public static class PhysicHelper
{
    public static RaycastHit2D[] Cached2DHits = new RaycastHit2D[10];
}
