namespace Example
{
    public static class HouseSelectionScene
    {
        public static void Register()
        {
        }
    }
}
