// Part of the server stand-in (Program.cs).
static class LogRoutes
{
    public static void Map(WebApplication app, string arg)
    {
    }
}
