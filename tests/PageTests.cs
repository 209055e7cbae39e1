using Xunit;

public class PageTests(Site site) : IClassFixture<Site>
{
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
}
