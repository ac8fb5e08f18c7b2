using System.Collections.Generic;
using System.Linq;
using MazeMovement;
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RunnerTests
	{
		static Level Tutorial { get { return Resources.Load<Level>("Levels/tutorial"); } }

		/// Starts the run of the level (the tutorial by default) as the game opens it and runs to the start signal.
		static GameObject Run(Level level = null)
		{
			Game.Fresh();
			LevelSelection.SelectLevel(level ?? Tutorial);
			Engine.Start("Runner");
			bool begun = false;
			GlobalEvents.Subscribe<RunnerBeginEvent>(e => begun = true);
			Assert.True(Engine.RunUntil(() => begun, 10));
			return Object.FindObjectOfType<MazeView>().gameObject;
		}

		/// A finger down mid-screen, moved by (dx, dy) and lifted on the next frame; (0, 0) is a tap.
		internal static void Touch(float dx, float dy)
		{
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.Press(KeyCode.Mouse0);
			Engine.Step();
			Input.mousePosition += new Vector3(dx, dy, 0);
			Input.Release(KeyCode.Mouse0);
			Engine.Step();
			Engine.Step();
		}

		static void Wait(float seconds) { Engine.RunUntil(() => false, seconds); }

		[Fact]
		public void ATutorialRunToItsEndIsAWinThatTheNextStartSees()
		{
			Game.Fresh();
			LevelSelection.SelectLevel(Tutorial);
			Engine.Start("Runner");
			RunnerEndEvent end = null;
			GlobalEvents.Subscribe<RunnerEndEvent>(e => end = e);
			Assert.True(Engine.RunUntil(() => end != null, 30));
			Assert.Equal(RunnerEndEvent.RESULT.WIN, end.result);
			Assert.True(Object.FindObjectOfType<WinState>().IsActive);

			// Written out as the next scene's save sync does, then read by a new start.
			SaveImplementation.Save();
			PlayerPrefs.Save();
			Game.Restart();
			var data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), Tutorial);
			Assert.Equal(1, data.numberOfTries);
			Assert.Equal(1, data.numberOfWins);
		}

		[Fact]
		public void ARightSwipeOnTheSplitTakesItsSidePathAndRunsOnToTheEnd()
		{
			var view = Run(AreaLibrary.GetAreas()[0].FirstLevel).GetComponent<MazeView>();
			Vector3? end = null;
			GlobalEvents.Subscribe<RunnerEndEvent>(e => end = view.transform.position);
			Assert.True(Engine.RunUntil(() => view.currentSegment.name.StartsWith("SplitSegment"), 15));
			Touch(200, 0);
			Assert.True(Engine.RunUntil(() => end != null, 30));
			// The side path turns off to the right, along x.
			Assert.True(end.Value.x > 30);
		}

		[Fact]
		public void ATurnIsReportedToItsSideAndASlideCountsItsDistanceFromWhereItBegins()
		{
			var runner = Run(AreaLibrary.GetAreas()[0].FirstLevel);
			var view = runner.GetComponent<MazeView>();
			var physics = runner.GetComponent<CharacterControllerMazePhysics>();
			Assert.True(Engine.RunUntil(() => view.currentSegment.name.StartsWith("SplitSegment"), 15));
			// Put at the end of the split's side path, the runner faces along x: a turn to the right.
			view.Place(view.currentSegment, view.currentSegment.GetPathById("right"), 1f);
			Engine.Step();
			Assert.Equal(CharacterState.corneringRight, physics.state);

			runner = Run(AreaLibrary.GetAreas()[0].FirstLevel);
			physics = runner.GetComponent<CharacterControllerMazePhysics>();
			Assert.True(Engine.RunUntil(() => runner.transform.position.z > 20, 5));
			// A slide surface ahead, 20 m long.
			var surface = new GameObject("Tube") { layer = LayerMask.NameToLayer("SlideSurface") }.AddComponent<BoxCollider>();
			surface.center = runner.transform.position + new Vector3(0, -0.5f, 15);
			surface.size = new Vector3(6, 1, 20);
			Assert.True(Engine.RunUntil(() => runner.transform.position.z > surface.center.z + 15, 5));
			Assert.InRange((float)physics.tubePhysics.distanceTravelled, 19, 23);
		}

		[Fact]
		public void SwipesMoveTheRunnerAcrossTheSegmentsLanesAndNoFurther()
		{
			var runner = Run();
			var view = runner.GetComponent<MazeView>();
			Touch(200, 0);
			Touch(200, 0);
			Assert.Equal(1, view.currentLane.id);
			Touch(-200, 0);
			Touch(-200, 0);
			Touch(-200, 0);
			Assert.Equal(-1, view.currentLane.id);
			Wait(0.5f);
			Assert.InRange(runner.transform.position.x, -2.05f, -1.95f);
		}

		[Fact]
		public void ARunnerJumpsOnlyFromTheGroundAndSlidesOnWhileCoverIsLow()
		{
			var runner = Run();
			var state = runner.GetComponent<CharacterStateProvider>();
			var controller = runner.GetComponent<CharacterController>();
			Touch(0, 200);
			Assert.Equal(CharacterState.jumpingUp, state.state);
			Wait(0.2f);
			float height = runner.transform.position.y;
			Touch(0, 200);
			Wait(0.1f);
			Assert.True(runner.transform.position.y < height + 0.5f);
			Assert.True(Engine.RunUntil(() => state.state == CharacterState.running, 2));
			Assert.InRange(runner.transform.position.y, -0.01f, 0.01f);

			// Cover from just ahead for 12 m, too low to stand under but not to slide under.
			var cover = new GameObject("Cover").AddComponent<BoxCollider>();
			cover.center = runner.transform.position + new Vector3(0, 1.5f, 7);
			cover.size = new Vector3(6, 0.6f, 12);
			Touch(0, -200);
			Assert.Equal(CharacterState.sliding, state.state);
			Assert.True(controller.height < 1f);
			Wait(1f);
			Assert.Equal(CharacterState.sliding, state.state);
			Assert.True(Engine.RunUntil(() => state.state == CharacterState.running, 1));
			Assert.True(runner.transform.position.z > cover.center.z + 5);
			Assert.True(controller.height > 1.5f);
		}

		[Fact]
		public void TheTutorialPromptsEachMoveAndTheBoostOnASprintWhileLevelOnePromptsNone()
		{
			var runner = Run();
			var shown = new List<string>();
			GlobalEvents.Subscribe<TutorialMessageEvent>(e => shown.Add(e.message));
			GlobalEvents.Subscribe<StopTutorialMessageEvent>(e => shown.Add("-" + e.evt.message));
			bool stumbled = false;
			GlobalEvents.Subscribe<RunnerStumbledEvent>(e => stumbled |= runner.transform.position.z > 30);
			// A move a moment after its prompt shows: a jump over the crates, a slide under the bats, a sprint;
			// the prompt's arrow points up or down the screen as the move goes (the sprint's, hidden, stands up).
			foreach (var (prompt, dy, up) in new[] { ("tutorial_jump", 200f, 1f), ("tutorial_slide", -200f, -1f), ("tutorial_sprint", 0f, 1f) })
			{
				Assert.True(Engine.RunUntil(() => shown.Contains(prompt), 10));
				Assert.Equal(up, (Object.FindObjectOfType<TutorialMessageState>().ArrowParticle.rotation * Vector3.up).y, 3);
				Wait(0.3f);
				Touch(0, dy);
			}
			// Each move's prompt has stopped before the next shows, so no stop hides the next prompt.
			Assert.Equal(new[] { "tutorial_crate", "-tutorial_crate", "tutorial_jump", "-tutorial_jump", "tutorial_slide", "-tutorial_slide", "tutorial_sprint", "tutorial_boost" }, shown);
			Assert.False(stumbled);
			// The sprint's prompt stops while the boost's shows, which stays in full until its own stop.
			var label = Object.FindObjectOfType<TutorialMessageState>().label;
			float alpha = 0;
			GlobalEvents.Subscribe<StopTutorialMessageEvent>(e => alpha = e.evt.message == "tutorial_boost" ? label.alpha : alpha);
			Assert.True(Engine.RunUntil(() => shown.Contains("-tutorial_boost"), 5));
			Assert.Equal("-tutorial_sprint", shown[8]);
			Assert.True(alpha >= 1);

			// Run through the boost's box (it ends at 60 m) without a sprint, a sprint past it prompts nothing.
			runner = Run();
			shown.Clear();
			var state = runner.GetComponent<CharacterStateProvider>();
			Assert.True(Engine.RunUntil(() => runner.transform.position.z > 61 && state.state == CharacterState.running, 20));
			Touch(0, 0);
			Wait(0.5f);
			Assert.DoesNotContain("tutorial_boost", shown);

			Run(AreaLibrary.GetAreas()[0].FirstLevel);
			bool prompted = false, ended = false;
			GlobalEvents.Subscribe<TutorialMessageEvent>(e => prompted = true);
			GlobalEvents.Subscribe<RunnerEndEvent>(e => ended = true);
			Assert.True(Engine.RunUntil(() => ended, 30));
			Assert.False(prompted);
		}

		[Fact]
		public void LevelFoursObstaclesGoOffAsTheRunnerMeetsThemInTheirLanesAndNotOtherwise()
		{
			foreach (bool meet in new[] { true, false })
			{
				var runner = Run(AreaLibrary.GetAreas()[2].Levels[1]).transform;
				bool ended = false;
				GlobalEvents.Subscribe<RunnerEndEvent>(e => ended = true);
				var met = new HashSet<string>();
				GlobalEvents.Subscribe<CameraShakeEvent>(e => met.Add("shake " + e.duration));
				var state = runner.GetComponent<CharacterStateProvider>();
				var gate = Object.FindObjectOfType<TriggeredObstacleBehaviour>().GetComponent<Animation>();
				var trap = Object.FindObjectOfType<AnimationOnTriggerBehaviour>().transform.parent.GetComponent<Animation>();
				bool Until(System.Func<bool> done) => Engine.RunUntil(() =>
				{
					if (gate.IsPlaying("gate_close")) met.Add("gate");
					if (trap.IsPlaying("trap_spring")) met.Add("trap");
					met.Add(state.state.ToString());
					return done();
				}, 30);
				// Into the lane of the switch and the trap, over to the slope's, then a swipe towards the wall.
				if (meet)
					foreach (var (z, dx) in new[] { (10f, 200f), (68f, -200f), (69f, -200f), (94f, 200f) })
					{
						Assert.True(Until(() => runner.position.z > z));
						Touch(dx, 0);
					}
				Assert.True(Until(() => ended));
				Assert.Equal(meet ? 4 : 0, new[] { "gate", "trap", "slipperySlopeUp", "runningWallRight" }.Count(met.Contains));
				Assert.Contains("shake 2", met);
			}
		}

		[Fact]
		public void TapsSprintUntilStaminaRunsOutAndAgainOnlyOnceItHasPartlyCome_back()
		{
			var runner = Run();
			var config = runner.GetComponent<RunnerConfiguration>();
			var state = runner.GetComponent<CharacterStateProvider>();
			// Held in place, as the pre-game phase does, so the run lasts.
			runner.GetComponent<MazeTraveller>().enabled = false;
			Touch(0, 0);
			Assert.Equal(CharacterState.sprinting, state.state);
			Assert.True(config.additiveSprintSpeed > 0);
			Assert.True(Engine.RunUntil(() =>
			{
				if (Time.frameCount % 6 == 0) Touch(0, 0);
				return config.staminaValue <= 0;
			}, 4));

			Wait(1f);
			float speed = config.additiveSprintSpeed;
			Touch(0, 0);
			Assert.True(config.additiveSprintSpeed <= speed);
			Wait(1f);
			Touch(0, 0);
			Assert.True(config.additiveSprintSpeed > speed);
		}
	}
}
