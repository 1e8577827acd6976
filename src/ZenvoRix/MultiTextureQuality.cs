namespace ZenvoRix
{
    /// <summary>
    /// How many extra rays a PaintingDrawer casts around the stamp to reach neighbouring paintings:
    /// None casts only the central ray, Low adds four edge rays, High adds the four corners too.
    /// </summary>
    public enum MultiTextureQuality
    {
        None,
        Low,
        High
    }
}
