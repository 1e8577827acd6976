namespace Example
{
    public static class HouseScene
    {
        public static void Register()
        {
        }
    }
}
