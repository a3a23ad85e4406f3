using Xunit;

public class MenuTests
{
	[Fact]
	public void LoadIntoTheBattle()
	{
		using (var s = new Session())
		{
			string screen = s.EnterBattle();
			Assert.Contains("\n  crtPlay @", screen);
		}
	}
}
