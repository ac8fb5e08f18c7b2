/*
 * Holds only a serialized list of strings set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MazeRunner;

namespace MazeRunner
{
	public class LibraryCollection : MonoBehaviour
	{
		[SerializeField]
		private List<string> libraryCollection;
	}
}
