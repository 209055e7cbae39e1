using Xunit;

public class GridTests(Site site) : IClassFixture<Site>
{
    static IEnumerable<string> Urls(string page) => Site.Rows(page).Select(row => row.Url);

    [Fact]
    public async Task RowsArePagedSortedAndFiltered()
    {
        string page = await site.Get();
        for (int i = 0; i <= 10; i++)
            page = await site.Post(page, "URL", $"u{i:00}.example", "__EVENTTARGET", "AddButton");
        Assert.Equal(10, Urls(page).Count());
        page = await site.Post(page, "__EVENTTARGET", "RadGrid1", "__EVENTARGUMENT", "Page$Next");
        Assert.Equal(["u10.example"], Urls(page));
        page = await site.Post(page, "__EVENTTARGET", "RadGrid1", "__EVENTARGUMENT", "Sort$URL");
        Assert.Equal(["u10.example"], Urls(page));
        // A second sort on the same column sorts it descending.
        page = await site.Post(page, "__EVENTTARGET", "RadGrid1", "__EVENTARGUMENT", "Sort$URL");
        Assert.Equal(["u00.example"], Urls(page));
        // The filter ignores case, keeps the sort and goes back to the first page.
        page = await site.Post(page, "RadGrid1$ctl01$FilterURL", "U0");
        Assert.Equal(Enumerable.Range(0, 10).Reverse().Select(i => $"u{i:00}.example"), Urls(page));
    }
}
