using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SplashTests
	{
		[Fact]
		public void SplashFadesInWaitsFadesOutThenAsksForTheNextScene()
		{
			Assert.Equal("Intro", Game.RunScene("Splash", 10));
			Assert.Equal(1, Application.loadedLevel);
			// Fade in 0.35 s, wait 2.5 s, fade out 0.35 s.
			Assert.InRange(Time.time, 3.2f, 3.5f);
			Assert.Equal(1f, NGUIFader.alpha);
		}
	}
}
