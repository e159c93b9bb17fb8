/*
 * Expects the first name, the last initial and a dot, cut to twelve characters and then "...".
 */
using Xunit;

public class UsernameUtilTests
{
	[Fact]
	public void NamesAreShortenedToTwelveCharacters()
	{
		Assert.Equal("Ann B.", UsernameUtil.FormatUsername("Ann", "Baker"));
		Assert.Equal("Maximilian Z...", UsernameUtil.FormatUsername("Maximilian", "Zed"));
	}
}
