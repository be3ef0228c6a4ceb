// Part of the server stand-in (Program.cs).
static class UpdateRoutes
{
    public static void Map(WebApplication app, string arg)
    {
    }
}
