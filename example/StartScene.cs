namespace Example
{
    public static class StartScene
    {
        public static void Register()
        {
        }
    }
}
