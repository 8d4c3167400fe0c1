/*
 * Holds scene references, set in the inspector, to the hub's building objects, a banner and two
 * camera anchor transforms; it has no methods.
 */
using UnityEngine;

public class WorldTreeInfo : MonoBehaviour
{

	public GameObject DrawcardHouse;

	public GameObject KitchenHouse;

	public GameObject SmithyHouse;

	public GameObject PVPHouse;

	public GameObject HeroHouseOut;

	public GameObject UnionHouse;

	public GameObject AdventureHouse;
	
	public GameObject HeroHouseIn;

	public GameObject Banner;

	public Transform LobbyCameraPos;

	public Transform HeroCameraPos;
}
