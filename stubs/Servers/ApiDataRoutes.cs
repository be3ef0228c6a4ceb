// Part of the server stand-in (Program.cs): the plan data lists of the API server.
static class ApiDataRoutes
{
    public static void Map(WebApplication app, string arg)
    {
    }
}
