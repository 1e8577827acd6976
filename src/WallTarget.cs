/*
 * Subclasses ArTarget without adding or overriding any members.
 */
using UnityEngine;
using Vuforia;

public class WallTarget : ArTarget
{    
}
