using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void PlayStartsANormalGameWithAWantedPallet()
	{
		StartGame();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.False(Persistent.isSandboxGame);
		Assert.Single(pallets);
		Assert.True(wanted == pallets[0]);
		Assert.True(Get<Renderer>("directionArrow").enabled);
		Assert.True(Get<Renderer>("palletExit").enabled);
	}
}
