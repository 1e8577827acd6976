namespace Example
{
    public static class PaintingScenes
    {
        public static void Register()
        {
        }
    }
}
