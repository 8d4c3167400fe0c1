/*
 * Lobby scene app that adds no behaviour beyond BaseApp.
 */
using ElvaZoEngine.Handle;
using ElvaZoEngine.Unity.UI;

public class LobbyApp : BaseApp
{
	public LobbyApp()
	{
		
	}

}
