using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class IntroTests
	{
		[Fact]
		public void IntroPlaysThroughToGladeLoadingAndATapOnSkipGetsThereSooner()
		{
			Assert.Equal("GladeLoading", Game.RunScene("Intro", 60));
			float whole = Time.time;

			Game.Fresh();
			Engine.Start("Intro");
			var skip = GameObject.Find("SkipButton");
			Engine.RunUntil(() => false, 2);
			Assert.Equal("You wake in the dark.", (string)GameObject.Find("Caption").GetComponent<UILabel>().text);
			skip.SendMessage("OnClick");	// still hidden and disabled: ignored
			Input.Press(KeyCode.Mouse0);	// a first tap shows the button
			Engine.RunUntil(() => false, 1);
			skip.SendMessage("OnClick");
			Engine.RunUntil(() => Application.loadedLevel != 1, 10);
			Assert.Equal("GladeLoading", Application.loadedLevelName);
			// The skip fades out over 1.35 s from the tap at 3 s; the whole intro runs over 20 s.
			Assert.InRange(Time.time, 4.3f, 5f);
			Assert.True(whole > 20);
		}
	}
}
