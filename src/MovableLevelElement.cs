/*
 * A level piece with one extra half-width value, zero by default.
 */
using UnityEngine;

public class MovableLevelElement : LevelElement {
    internal float halfWidth = 0f;
}
