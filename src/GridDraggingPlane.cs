/*
 * Marks a drag collider's object and links back to the ground visualizer that created it.
 */
using UnityEngine;
using ZenvoRix;

public class GridDraggingPlane : MonoBehaviour 
{
    public GroundVisualizer GroundVisualizer { get; set; }
}
