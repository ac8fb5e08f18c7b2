/*
 * Holds a serialized theme sequence with a float per entry; the default is narrows 20, inner ring
 * 70, narrows 10. The theme getter returns a new array of it with a zero-valued GLADE entry added
 * at both ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeDefinition : ScriptableObject {

	[SerializeField]
	private RandomLevelCreator.ThemeItem[] _theme = new RandomLevelCreator.ThemeItem[] {
		new RandomLevelCreator.ThemeItem (MazeTheme.THE_NARROWS, 20f),
		new RandomLevelCreator.ThemeItem (MazeTheme.INNER_RING, 70f),
		new RandomLevelCreator.ThemeItem (MazeTheme.THE_NARROWS, 10f),
	};

	public RandomLevelCreator.ThemeItem[] theme {
		get {
			var items = new List<RandomLevelCreator.ThemeItem>(_theme);
			items.Add(new RandomLevelCreator.ThemeItem(MazeTheme.GLADE, 0));

			items.Insert(0, new RandomLevelCreator.ThemeItem(MazeTheme.GLADE, 0));
			return items.ToArray();
		}
	}
}
