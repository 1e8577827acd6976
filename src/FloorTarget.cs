using DG.Tweening;
using UnityEngine;

/// <summary>
/// Adds nothing; all of its behaviour comes from ArTarget.
/// </summary>
public class FloorTarget : ArTarget
{

}
