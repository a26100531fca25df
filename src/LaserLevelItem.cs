/*
 * A LevelElement subtype that adds nothing; its Start and Update are empty.
 */
using UnityEngine;

public class LaserLevelItem : LevelElement
{
    void Start()
    {
    }

    void Update()
    {
    }
}
