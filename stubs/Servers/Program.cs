// Stand-in for the servers SyncPlanLite calls and that are not on this machine: the API server
// (ApiRoutes.cs, answered from the planning database of db/), the update server (UpdateRoutes.cs,
// the system configuration files it holds by version) and the log server (LogRoutes.cs, keeps the
// logs it receives). One small web program on 127.0.0.1; README "Stand-ins" says how to start it.
//   dotnet stubs/Servers/bin/Servers.dll --urls http://127.0.0.1:5080 [--Db "<connection string>"] [--Data <folder>]
var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var db = app.Configuration["Db"] ?? "Server=127.0.0.1;Port=3306;Database=syncplan;User ID=syncplan;Password=syncplan";
var data = app.Configuration["Data"] ?? Path.Combine(AppContext.BaseDirectory, "data");

ApiRoutes.Map(app, db);
ApiDataRoutes.Map(app, db);
UpdateRoutes.Map(app, data);
LogRoutes.Map(app, data);
app.Run();
