using System.IO;
using UnityEngine;
using StandIn;
using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstStartWritesDefaultsAndSlidesTheMenuIn()
	{
		Host host = TestHost.Start(language: SystemLanguage.Russian);
		host.Run("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("First_start"));
		Assert.Equal(1, PlayerPrefs.GetInt("quality"));
		Assert.Equal(0, PlayerPrefs.GetInt("language"));
		Assert.Equal(Main_menu_start.Status.Menu, Main_menu_start._mainMenu.status);
		Assert.Empty(Engine.Errors);
	}
}
