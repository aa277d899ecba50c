using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartStretchesTheSplashAndOpensTheRideScreen()
	{
		Start();
		Assert.True(Shown("panelChooseRide"));
		Assert.False(Shown("panelGame"));
		// Scene 1 ended the loading screen: load scene 0 again to see its splash.
		Run("load 0", "frames 1");
		Assert.Equal(new Rect(0, 0, 1280, 720), Get<GUITexture>("Loading screen").pixelInset);
	}
}
