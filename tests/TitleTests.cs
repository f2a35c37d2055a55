using UnityEngine;
using Xunit;

public class TitleTests : SceneTest
{
	[Fact]
	public void StartEntersTitleWithTitlePanelOpen()
	{
		Assert.Equal(GameState.Title, Mgr<GameMgr>().state);
		Assert.True(Mgr<GUIManagerEx>().IsOpen<TitlePanel>());
		Assert.False(Mgr<GUIManagerEx>().IsOpen<GamePanel>());
		Assert.Empty(Host.Errors);
	}
}
