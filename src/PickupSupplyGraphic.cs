/*
 * Each instance advances a static index shared by all instances and destroys every graphic but
 * that one, so successive supplies cycle through the variants.
 */
using UnityEngine;

public class PickupSupplyGraphic : MonoBehaviour
{
	[SerializeField]
	private GameObject[] graphicObjects;

	private static int graphicIndex = 0;

	void Start()
	{
		graphicIndex ++;
		graphicIndex %= graphicObjects.Length;

		for(int i = graphicObjects.Length-1; i>=0; i--)
		{
			if(i != graphicIndex)
			{
				Destroy(graphicObjects[i]);
			}
		}
	}
}
