namespace Example
{
    /// <summary>
    /// Registers the scene and prefab builders: each creates only the objects, components and field
    /// values that the scene's code looks up, as the scene or prefab file would hold them.
    /// </summary>
    public static class Builders
    {
        public static void RegisterAll()
        {
            HouseSelectionScene.Register();
            HouseScene.Register();
            ScanParts.Register();
            QuestScene.Register();
            StartScene.Register();
            PaintingScenes.Register();
        }
    }
}
