using System.Globalization;
using System.Linq;
using MazeRunner;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelDataTests
	{
		[Fact]
		public void ALevelConvertsToItsSegmentTreeWithPickupsTrimmedToItsTargets()
		{
			Game.Fresh();
			LevelSelection.SelectLevel(Resources.Load<Level>("Levels/tutorial"));
			Assert.True(LevelSelection.IsTutorial);

			// Three hazards; the middle one splits into two branches that both lead to the last.
			var level = AreaLibrary.GetAreas()[0].FirstLevel;
			var segments = level.GetAllSegments();
			Assert.Equal(5, segments.Count);
			var end = segments.Single(s => s.hazardName == "narrows_to_glade");
			Assert.Equal(2, segments.Count(s => s.Any(exit => exit.Value == end)));
			// 4 clues and 2 gems down to the level's 3 and 1; the spare clue turns into a coin.
			Assert.Equal(new[] { 0, 1, 2 }, level.GetAllObstacles(typeof(PickupClue)).Select(o => o.obstacleSpecificIdentifier).OrderBy(i => i));
			Assert.Equal(1, level.GetRuntimeCount(typeof(PickupGem)));
			Assert.Equal(9, level.GetRuntimeCount(typeof(PickupCoin)));
			// The level's end has no way out: it adds no length to its hazard.
			Assert.Equal(0f, Resources.Load<Hazard>("Hazards/narrows_to_glade").AverageHazardLength());
		}

		[Fact]
		public void ClueCostsAndAreaUnlocksFollowTheCostTable()
		{
			Game.Fresh();
			var library = AreaLibrary.Instance;
			var areas = library.areas;
			// 4 of the 7 clues of each level in the areas before: 1 level, then 2.
			Assert.Equal(4, library.CluesToArea(areas[1]));
			Assert.Equal(8, library.CluesToArea(areas[2]));
			Assert.True(areas[0].unlocked);
			Assert.False(library.CanUnlockArea(areas[1]));
			Assert.Equal(4 * 25, library.GemsToUnlock(areas[1]));

			var clues = new Goods.Product("test");
			clues.Benefit.Achievements["clue"] = 4f;
			WalletHelper.Wallet.Gift(clues);
			Assert.Equal(new[] { areas[1] }, library.AreasToUnlock());
			areas[1].unlocked = true;
			Assert.Equal(areas[1], library.HighestUnlockedArea());

			// Downloaded costs read the same on a device whose locale writes decimals with a comma.
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				var download = "{\"clueCostTable\": {\"area16\": {\"perLevelClueCost\": \"4.5\", \"includeChildAreas\": true}, \"area19\": {\"perLevelClueCost\": 6.5, \"includeChildAreas\": true}}}";
				GameCore.Set(JSON.JSONToObject<GameCore.SerializedCore>(JSON.JsonDecode(download)));
			}
			finally { CultureInfo.CurrentCulture = culture; }
			Assert.Equal(4.5f, GameCore.CLUE_COST_TABLE["area16"].perLevelClueCost);
			Assert.Equal(6.5f, GameCore.CLUE_COST_TABLE["area19"].perLevelClueCost);
		}

		[Fact]
		public void TheRandomLevelCreatorBuildsTheSameLevelFromTheSameSeed()
		{
			Game.Fresh();
			RandomLevelCreator creator = null;
			Engine.Build(() => creator = new GameObject("Creator").AddComponent<RandomLevelCreator>());
			creator.SetTheme(new[]
			{
				new RandomLevelCreator.ThemeItem(MazeTheme.GLADE, 0),
				new RandomLevelCreator.ThemeItem(MazeTheme.THE_NARROWS, 100),
				new RandomLevelCreator.ThemeItem(MazeTheme.GLADE, 0),
			}, Resources.Load<HazardPool>("HazardPool"));
			creator.Difficulty = 1;
			creator.SetDuration(20);
			creator.SetSeed(7);

			var level = creator.CreateLevel();
			var hazards = level.hazardNodes.Select(n => n.hazardHandle.name).ToList();
			Assert.Equal("glade_to_narrows", hazards.First());
			Assert.Equal("narrows_to_glade", hazards.Last());
			Assert.Equal(hazards, creator.CreateLevel().hazardNodes.Select(n => n.hazardHandle.name));
			Assert.NotEmpty(level.GetAllSegments());

			// No requests for the easiest and too hard for narrows_a, never used: the two others are both used again and again.
			creator.Set("zeroLevelFrequency", 100);
			creator.Difficulty = 5;
			creator.SetDuration(60);
			hazards = creator.CreateLevel().hazardNodes.Select(n => n.hazardHandle.name).ToList();
			Assert.DoesNotContain("narrows_a", hazards);
			Assert.All(new[] { "narrows_b", "narrows_c" }, name => Assert.True(hazards.Count(h => h == name) > 1));
		}
	}
}
