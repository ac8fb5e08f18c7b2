/*
 * Starts the Runner scene on the tutorial or on the first level and places pickup prefabs or
 * obstacles around the runner. It then checks what they pay into the wallet, what they do to the
 * runner and the scene, and how condition and switch behaviours decide. Run waits for
 * RunnerBeginEvent and can hold the runner still by disabling its MazeTraveller, so pickups placed
 * at fixed offsets stay where the test put them. Several tests subscribe to GlobalEvents and run
 * frames until the event arrives, and the Engine.RunUntil result is asserted so that a missing
 * event fails the test within a time limit.
 */
using System.Linq;
using MazeMovement;
using MazeRunner;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PickupTests
	{
		static float Coins { get { return WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin); } }

		/// Starts the tutorial run as the game opens it, runs to the start signal and, if asked, holds the
		/// runner in place there.
		static GameObject Run(bool hold)
		{
			Game.Fresh();
			LevelSelection.SelectLevel(Resources.Load<Level>("Levels/tutorial"));
			Engine.Start("Runner");
			bool begun = false;
			// Subscribed before any frame runs, so the begin event cannot be missed.
			GlobalEvents.Subscribe<RunnerBeginEvent>(e => begun = true);
			Assert.True(Engine.RunUntil(() => begun, 10));
			var runner = Object.FindObjectOfType<MazeView>().gameObject;
			// With MazeTraveller disabled the runner stays in place, so a pickup placed relative
			// to it stays within reach or out of it.
			runner.GetComponent<MazeTraveller>().enabled = !hold;
			return runner;
		}

		static Pickup Place(string prefab, Vector3 position)
		{
			return ((GameObject)Object.Instantiate(Resources.Load<GameObject>(prefab), position, Quaternion.identity)).GetComponent<Pickup>();
		}

		/// <summary>
		/// The predicate is always false, so this always waits the full time.
		/// </summary>
		static void Wait(float seconds) { Engine.RunUntil(() => false, seconds); }

		[Fact]
		public void ACoinTouchedAndPickedUpAgainPaysItsCatalogueValueOnce()
		{
			var runner = Run(true);
			float coins = Coins;
			var ruby = Place("Ruby", runner.transform.position + Vector3.up);
			Wait(0.1f);
			Assert.True(ruby.PickedUp);
			// A second PickUp on a pickup already taken must pay nothing: the balance rises by 2
			// once, not 4.
			ruby.PickUp();
			Wait(1);
			Assert.Equal(coins + 2, Coins);
		}

		[Fact]
		public void ACrateRunIntoStumblesTheRunnerIsDestroyedAndGivesAGemOnItsOdds()
		{
			var runner = Run(false);
			// The odds are set after the scene starts, and the test relies on them being read only
			// when a crate breaks; 1 and 0 make the gem certain and the mega coin impossible.
			GameCore.CRATE_GEM_ODDS = 1;
			GameCore.CRATE_MEGA_COIN_ODDS = 0;
			float gems = WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem);
			// The crate with the lowest z is the first one the runner reaches.
			var crate = Object.FindObjectsOfType(typeof(Crate)).Cast<Crate>().OrderBy(c => c.transform.position.z).First();
			bool broken = false;
			GlobalEvents.Subscribe<CrateBrokenEvent>(e => broken = true);
			Assert.True(Engine.RunUntil(() => broken, 5));
			// One more frame lets the stumble state be applied after the event.
			Engine.Step();
			Assert.Equal(CharacterState.stumbling, runner.GetComponent<CharacterStateProvider>().state);
			Wait(1.5f);
			// Unity's overloaded == makes a destroyed object compare equal to null.
			Assert.True(crate == null);
			Assert.Equal(gems + 1, WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem));
		}

		[Fact]
		public void TheTutorialPromptShowsWhileTheRunnerIsInItsBoxAndHidesAfter()
		{
			var runner = Run(false);
			TutorialMessageEvent shown = null;
			GlobalEvents.Subscribe<TutorialMessageEvent>(e => shown = e);
			Assert.True(Engine.RunUntil(() => shown != null, 5));
			Engine.Step();
			var prompt = Object.FindObjectOfType<TutorialMessageState>();
			Assert.Equal("Swipe left or right around the crate, or run through it and stumble.", prompt.label.text);
			Assert.True(prompt.DoubleArrowScale.activeSelf);
			var box = Object.FindObjectOfType<TutorialMessageBehaviour>().GetComponent<BoxCollider>().bounds;
			Assert.True(Engine.RunUntil(() => !prompt.gameObject.activeSelf, 5));
			// The prompt hides only once the runner has passed the far edge of the trigger box.
			Assert.True(runner.transform.position.z > box.max.z);
		}

		[Fact]
		public void TheCoinMagnetPullsInCoinsInAnyLaneWithinItsRangeAhead()
		{
			var runner = Run(true);
			var near = Place("Coin", runner.transform.position + new Vector3(2, 1, 8));
			var far = Place("Coin", runner.transform.position + new Vector3(0, 1, 12));
			GlobalEvents.Invoke(new RunnerPickupEvent(Pickup.Type.CoinMagnet));
			Wait(1);
			Assert.True(near.PickedUp);
			// Pulled at 8 ahead and 2 lanes' width aside, but not straight ahead at 12, so the
			// range ahead ends between the two.
			Assert.False(far.PickedUp);
		}

		[Fact]
		public void ACoinMagnetTakenInLevelOnePullsInTheCoinOfAnotherLane()
		{
			Game.Fresh();
			LevelSelection.SelectLevel(AreaLibrary.GetAreas()[0].FirstLevel);
			Engine.Start("Runner");
			bool magnet = false;
			GlobalEvents.Subscribe<RunnerPickupEvent>(e => magnet |= e.PickupType == Pickup.Type.CoinMagnet);
			Assert.True(Engine.RunUntil(() => magnet, 15));
			// Single also asserts that exactly one coin lies to the left of x = -1.
			var coin = Object.FindObjectsOfType(typeof(PickupCoin)).Cast<Pickup>().Single(c => c.transform.position.x < -1);
			Wait(1);
			Assert.True(coin.PickedUp);
			// The runner itself stays in lane 0 while the coin from the other lane comes to it.
			Assert.Equal(0, Object.FindObjectOfType<MazeView>().currentLane.id);
		}

		[Fact]
		public void GemsAreThinnedOutAlikeOnEveryRunBySegmentAndObstacle()
		{
			Game.Fresh();
			var gems = new Pickup[2, 10];
			Engine.Build(() =>
			{
				for (int run = 0; run < 2; run++)
					for (int id = 0; id < 10; id++)
					{
						gems[run, id] = Place("Gem", Vector3.zero);
						// Both sets give each gem the same segment, 3, and the same obstacle id,
						// so equal data must lead to equal thinning.
						gems[run, id].gameObject.AddComponent<RuntimeObstacleData>().SetData(3, id, null, 0);
					}
			});
			Wait(0.1f);
			int kept = 0;
			for (int id = 0; id < 10; id++)
			{
				// For each id the gem survives in both sets or in neither.
				Assert.Equal(gems[0, id] == null, gems[1, id] == null);
				if (gems[0, id] != null) kept++;
			}
			// Between 1 and 9 of the 10 kept shows that thinning happened but did not remove every
			// gem.
			Assert.InRange(kept, 1, 9);
		}

		/// A condition that is met or not as the test sets it.
		class Fixed : ConditionBehaviour
		{
			public bool met;
			protected override bool IsMet() { return met; }
		}

		[Fact]
		public void ConditionGroupsCombineTheirOwnConditionsAndReachNestedGroupsOnlyThroughProxies()
		{
			Game.Fresh();
			var root = new GameObject("And");
			var and = root.AddComponent<AndConditionBehaviour>();
			root.AddComponent<Fixed>().met = true;
			var unmet = root.AddComponent<Fixed>().Set("invert", true);
			// One met condition and one inverted unmet one make the And true; setting the second
			// to met turns it false through the inversion.
			Assert.True(and.IsValid());
			unmet.met = true;
			Assert.False(and.IsValid());
			unmet.met = false;

			var nested = new GameObject("Or");
			nested.transform.parent = root.transform;
			var or = nested.AddComponent<OrConditionBehaviour>();
			nested.AddComponent<Fixed>();
			Assert.False(or.IsValid());
			// The Or group on a child object is false, yet the And stays true, so a nested group's
			// result does not count by itself.
			Assert.True(and.IsValid());
			root.AddComponent<ProxyConditionBehaviour>().Set("condition", or);
			// Only through a proxy on the root does the Or's false result reach the And.
			Assert.False(and.IsValid());
		}

		[Fact]
		public void ASwitchTurnsTheObstaclesWithinItsTriggerTimeToItsState()
		{
			Game.Fresh();
			var lever = Engine.Prefab("Switch");
			lever.AddComponent<SwitchBehaviour>().Set("state", TriggerState.red);
			var gate = Engine.Prefab("Gate");
			gate.AddComponent<TriggeredObstacleBehaviour>().Set("neutralClips", new[] { new AnimationClip { name = "idle" } })
				.Set("greenClips", new AnimationClip[0]).Set("redClips", new[] { new AnimationClip { name = "close" } });
			gate.AddComponent<Animation>();
			SwitchBehaviour trigger = null;
			Animation nearGate = null, farGate = null;
			Engine.Build(() =>
			{
				trigger = Obstacle<SwitchBehaviour>(lever, 0);
				nearGate = Obstacle<TriggeredObstacleBehaviour>(gate, 2).GetComponent<Animation>();
				farGate = Obstacle<TriggeredObstacleBehaviour>(gate, 5).GetComponent<Animation>();
			});
			// A collider on a new object stands for the runner entering the switch's trigger.
			trigger.SendMessage("OnTriggerEnter", new GameObject("Runner").AddComponent<BoxCollider>());
			Wait(0.1f);
			Assert.True(nearGate.IsPlaying("close"));
			// The gate 2 seconds away turns to red and closes, the one 5 seconds away does not, so
			// the switch's trigger time lies between the two.
			Assert.False(farGate.IsPlaying("close"));
		}

		/// An obstacle as the maze places it: the prefab's defaults as its data, the player this many
		/// seconds away.
		static T Obstacle<T>(GameObject prefab, float seconds) where T : ObstacleBehaviour
		{
			var data = new ObstacleBehaviourData(prefab);
			data.playerTimeDistance = seconds;
			var behaviour = ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
			// The instance gets the data built from the prefab, with its distance changed, before
			// its first frame runs.
			behaviour.SetData(data);
			return behaviour;
		}
	}
}
