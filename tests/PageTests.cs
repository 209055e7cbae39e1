/*
 * Checks the rendered preferences page: its controls, saved values that survive a new request, and
 * a web.config value that shows the idle box disabled.
 */
using Xunit;

public class PageTests(Site site) : IClassFixture<Site>
{
    /// <summary>
    /// The idle box as rendered, matched together with its value so a test can see which minutes it
    /// shows.
    /// </summary>
    static string Idle(string minutes) => $"value=\"{minutes}\" maxlength=\"1000\" name=\"BEAutoLogoutIdle\"";

    [Fact]
    public async Task PageOpensWithItsControls()
    {
        string page = await site.Get();
        Assert.Contains("type=\"radio\" name=\"BEAutoLogoutAfterClose\" value=\"Yes\"", page);
        Assert.Contains("type=\"radio\" name=\"BEAutoLogoutAfterClose\" value=\"No\"", page);
        Assert.Contains("name=\"BEAutoLogoutIdle\"", page);
        Assert.Contains("name=\"URL\"", page);
        Assert.Contains("id=\"AddButton\"", page);
        Assert.Contains("id=\"RadGrid1\"", page);
    }

    [Fact]
    public async Task PreferencesAreSavedAndShownAgain()
    {
        await site.Post(await site.Get(), "BEAutoLogoutAfterClose", "Yes", "BEAutoLogoutIdle", "15", "SaveButton", "Save");
        string page = await site.Get();
        Assert.Contains("value=\"Yes\" checked=\"checked\"", page);
        Assert.Contains(Idle("15"), page);
        foreach (string notMinutes in new[] { "abc", "-1" })
        {
            page = await site.Post(page, "BEAutoLogoutAfterClose", "Yes", "BEAutoLogoutIdle", notMinutes, "SaveButton", "Save");
            // Neither input is saved, and the box shows the stored 15 again.
            Assert.Contains(Idle("15"), page);
        }
        Assert.Contains(Idle("15"), await site.Get());
    }

    [Fact]
    public async Task AdministratorsSettingIsShownLockedWithTheNotice()
    {
        Assert.DoesNotContain("BrowserSystemSettingsApplied", await site.Get());
        // A second site whose web.config sets the idle minutes; it is stopped when the test ends.
        using var locked = new Site("key=\"BEAutoLogoutIdle\" value=\"30\"");
        string page = await locked.Get();
        Assert.Contains(Idle("30") + " disabled=\"disabled\"", page);
        Assert.Contains("id=\"BrowserSystemSettingsApplied\"", page);
    }
}
