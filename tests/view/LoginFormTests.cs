/*
 * Checks how the login form handles empty input and how a successful login writes or clears the
 * saved credentials, then checks CredentialStore on its own. Each test gets a fresh temporary file
 * path, so stores in different tests never share a file. The test subclass fills the form's
 * editors before calling the protected Login, so the form sees what a planner typed. The
 * collection attribute keeps these tests from running in parallel with the other tests that use
 * the plan database, which the form connects to.
 */
using SmartGanttConfiguration;
using SyncPlanLite.Tests.data;
using SyncPlanLite.util;
using SyncPlanLite.view.form;
using Xunit;

namespace SyncPlanLite.Tests.view;

/// <summary>LoginForm's input checks and the auto-login's saved credentials (CredentialStore).</summary>
[Collection(PlanDatabaseCollection.Name)]
public class LoginFormTests : IDisposable
{
    /// <summary>
    /// The Guid gives each test its own file, because xUnit builds a new instance of the class for
    /// every test.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"login-{Guid.NewGuid():N}.dat");

    /// <summary>
    /// Runs after every test. File.Delete raises no error when the file was never written.
    /// </summary>
    public void Dispose() => File.Delete(_path);

    /// <summary>The form with the ID and password typed into its editors, which Login checks.</summary>
    private sealed class Typed : LoginForm
    {
        public Typed(SystemConfiguration system, CredentialStore store)
            : base(new ControlTextExtender(SmartGanttForm.TextResourceName), PlanDatabase.Connect(), new UserConfiguration(), system, store) { }

        /// <summary>
        /// Writes the values into both editors first, then passes the same values to the base Login
        /// and returns its result.
        /// </summary>
        public bool Login(string id, string password, bool typed)
        {
            IdTextEdit.Text = id;
            PasswordTextEdit.Text = password;
            return Login(id, password);
        }
    }

    /// <summary>
    /// Auto-login is set on the configuration before it is handed to the form's constructor.
    /// </summary>
    private static Typed Form(bool autoLogin, CredentialStore store)
    {
        var system = new SystemConfiguration();
        system.Login.AutoLoginEnabled = autoLogin;
        return new Typed(system, store);
    }

    [Theory]
    [InlineData("", "planner123")]
    [InlineData("planner", " ")]
    public void An_empty_id_or_password_does_not_log_in_and_its_box_tells_so(string id, string password)
    {
        using var form = Form(false, new CredentialStore(_path));
        form.Show();

        Assert.False(form.Login(id, password, true));
        Assert.Null(form.LoginUser);
        Assert.Equal(DialogResult.None, form.DialogResult);
        // Example: for ("planner", " ") the whitespace password counts as empty, so the test looks
        // for PasswordTextEdit and a visible child whose text is EnterPassword.
        var empty = id == "" ? "Id" : "Password";
        var box = Window.Descendants(form).Single(c => c.Name == empty + "TextEdit");
        Assert.Contains(Window.Descendants(box), c => c.Visible && c.Text == "Enter" + empty);
    }

    [Fact]
    public void A_login_with_auto_login_ticked_saves_the_credentials()
    {
        var store = new CredentialStore(_path);
        store.Save("someone", "old");
        // Stored credentials tick auto-login when the form opens.
        using var form = Form(true, store);
        // The check box counts only while it is shown.
        form.Show();

        Assert.True(form.Login("planner", "planner123", true));
        Assert.Equal("planner", form.LoginUser.LoginId);
        Assert.Equal(DialogResult.OK, form.DialogResult);
        // Load gives the credentials of the last Save, so the login has overwritten the earlier
        // "someone" entry.
        var saved = store.Load(30);
        Assert.Equal(("planner", "planner123"), (saved.LoginId, saved.Password));
    }

    [Fact]
    public void A_login_without_auto_login_clears_the_credentials()
    {
        var store = new CredentialStore(_path);
        store.Save("planner", "planner123");
        using var form = Form(false, store);

        Assert.True(form.Login("planner", "planner123", true));
        // Without auto-login, the successful login deletes the store's file even though valid
        // credentials were saved before.
        Assert.False(store.Exists());
    }

    [Fact]
    public void Saved_credentials_are_encrypted_and_dropped_when_expired_or_unreadable()
    {
        var store = new CredentialStore(_path);
        store.Save("planner", "planner123");
        // The raw file must not hold the password as plain text.
        Assert.DoesNotContain("planner123", File.ReadAllText(_path));
        Assert.Equal("planner", store.Load(1).LoginId);

        // A limit of 0 makes the saved login count as expired, so Load gives null and deletes the
        // file.
        Assert.Null(store.Load(0));
        Assert.False(store.Exists());

        // Content that Load cannot read is handled like expiry: Load gives null and removes the
        // file.
        File.WriteAllText(_path, "not a saved login");
        Assert.Null(store.Load(30));
        Assert.False(store.Exists());
    }
}
