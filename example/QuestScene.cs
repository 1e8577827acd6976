namespace Example
{
    public static class QuestScene
    {
        public static void Register()
        {
        }
    }
}
