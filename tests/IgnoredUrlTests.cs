/*
 * Adds URLs through the page and reads the grid back. Both tests share one Site and its database,
 * so each test uses its own URLs and checks them with Contains.
 */
using Xunit;

public class IgnoredUrlTests(Site site) : IClassFixture<Site>
{
    [Fact]
    public async Task AddedUrlsAreListedAndBlankOnesAreNot()
    {
        string page = await site.Post(await site.Get(), "URL", " a.example ", "__EVENTTARGET", "AddButton");
        page = await site.Post(page, "URL", "b.example", "__EVENTTARGET", "AddButton");
        // The add box comes back empty.
        Assert.DoesNotContain("value=\"b.example\"", page);
        var urls = Site.Rows(page).Select(row => row.Url).ToList();
        Assert.Contains("a.example", urls);
        Assert.Contains("b.example", urls);
        await site.Post(page, "URL", "   ", "__EVENTTARGET", "AddButton");
        // A fresh page lists exactly the same rows, so the all-space entry added none.
        Assert.Equal(urls, Site.Rows(await site.Get()).Select(row => row.Url));
    }

    [Fact]
    public async Task DeletingThroughTheRowMenuRemovesThatRowOnly()
    {
        string page = await site.Post(await site.Get(), "URL", "c.example", "__EVENTTARGET", "AddButton");
        page = await site.Post(page, "URL", "d.example", "__EVENTTARGET", "AddButton");
        var row = Site.Rows(page).Single(row => row.Url == "c.example");
        // Posts what clicking that row's Delete item would post.
        await site.Post(page, "__EVENTTARGET", row.Target, "__EVENTARGUMENT", row.Argument);
        var urls = Site.Rows(await site.Get()).Select(row => row.Url);
        Assert.DoesNotContain("c.example", urls);
        Assert.Contains("d.example", urls);
    }
}
