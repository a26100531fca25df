/*
 * A circle level with no behaviour of its own beyond CircleLevel.
 */
using UnityEngine;

public class PitachioLevel : CircleLevel
{

}
