/*
 * Checks log-in straight against the test database. The seeded planner signs in with full access,
 * while a wrong password, an unknown id and a blocked user each fail with their own error code and
 * no user. Two further tests show the shipped system configuration opening a connection and a bad
 * database password failing to.
 */
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using SyncPlanLite.entity;
using Xunit;

namespace SyncPlanLite.Tests.data;

/// <summary>
/// Tests in one xUnit collection do not run in parallel, which keeps these tests apart from the
/// others that use the same database.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class LoginTests
{
    [Fact]
    public void The_planner_logs_in_with_the_password_of_its_PBKDF2_hash()
    {
        var model = PlanDatabase.Connect();
        var result = model.Login("planner", "planner123");

        Assert.True(result.IsSuccess);
        var user = Assert.IsType<User>(result.ResultObject);
        Assert.Equal("planner", user.LoginId);
        Assert.Equal("Plant planner", user.Name);

        model.SetLoginUser(user);
        Assert.True(model.LoggedIn());
        // The database keeps no rights, so a user it accepted works with full access.
        Assert.True(model.FullAccessRight);
    }

    [Theory]
    [InlineData("planner", "Planner123", "PasswordNotMatch")]
    [InlineData("nobody", "planner123", "UnregisteredId")]
    [InlineData("blocked", "blocked123", "BlockedUser")]
    public void Other_logins_are_refused_with_their_reason(string loginId, string password, string error)
    {
        var result = PlanDatabase.Connect().Login(loginId, password);

        Assert.False(result.IsSuccess);
        Assert.Equal(error, result.ErrorCode);
        Assert.Null(result.ResultObject);
    }

    [Fact]
    public void The_shipped_system_configuration_reaches_the_shipped_database()
    {
        // configuration/SystemConfiguration.json names the database syncplan that
        // run-tests.sh creates from db/, with its password encrypted.
        var system = JsonConfigurationReader.Import<SystemConfiguration>(
            JsonConfigurationReader.GetSystemConfigFullPath(AppDomain.CurrentDomain.BaseDirectory));
        // The configuration holds the database password encrypted, so SetDecrypt has to run before
        // the settings are handed to the connection.
        system.SetDecrypt();
        var model = new viewmodel.GanttModel();

        Assert.True(model.SetDatabaseConnection(system.DB).Result);
        Assert.True(model.Login("planner", "planner123").IsSuccess);
    }

    [Fact]
    public void A_wrong_database_password_gives_no_connection()
    {
        var settings = PlanDatabase.Settings();
        // Only the password is changed, so the failed connection below is caused by it alone.
        settings.Password = "wrong";

        Assert.False(new viewmodel.GanttModel().SetDatabaseConnection(settings).Result);
    }
}
