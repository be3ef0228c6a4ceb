// Part of the server stand-in (Program.cs).
static class ApiRoutes
{
    public static void Map(WebApplication app, string arg)
    {
    }
}
