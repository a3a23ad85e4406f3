using Xunit;

public class StartupTests
{
	[Fact]
	public void FirstSceneLoadsLoginSceneWithThePersistentRoots()
	{
		using (var s = new Session(server: false))
		{
			s.Do("wait 1");
			string screen = s.Do("show");
			Assert.Contains("scene loginScene", screen);
			foreach (var root in new[] { "Global", "Main Camera", "UIRoot", "WeChatCallBack" })
				Assert.Contains("\n" + root + " @", screen);
		}
	}
}
