namespace ZenvoRix
{
    /// <summary>
    /// How a PaintProperties brush paints. Menu uses the value as an index into its draw-type
    /// buttons, so the order here is the order of those buttons.
    /// </summary>
    public enum DrawingType
    {
        /// <summary>A stroke: a stamp where it starts, then one on every point the stroke passes (a line of stamps with DrawLine).</summary>
        Brush,
        /// <summary>One stamp where the stroke starts; moving does not repeat it.</summary>
        Stamp,
        /// <summary>Flood fill of the region of one colour under the point where the stroke starts.</summary>
        Fill
    }
}
