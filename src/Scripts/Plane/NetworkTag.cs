/*
 * Holds one of a fixed set of object kinds for its game object, set in the inspector or through
 * SetTag. Tag exposes it as the name of the enum member.
 */
using UnityEngine;

public class NetworkTag : MonoBehaviour
{
	/// <summary>
	/// Tag returns member names, so renaming a member changes the string Tag gives.
	/// </summary>
	public enum eTag
	{
		GirderTinyFront,
		GirderSmallFront,
		GirderSmallFrontHinged,
		GirderMediumFront,
		Windmill,
		CowBody,
		CowLeg,
		CowHead,
		CowBody2,
		CowLeg2,
		CowHead2,
		IcebergSmallSnow,
		IcebergBigSnow,
		IcebergRampRight,
		IcebergRampLeft,
		IceRaftRegular,
		GraveStoneSkull,
		GraveStoneTall,
		GraveStoneHeavyCross,
		GraveStoneStoneCross,
		SaucerWindow,
		Football,
		Coconut,
		DinosaurEgg,
	};

	[SerializeField] private eTag networkTag;

	public string Tag { get { return networkTag.ToString(); } }

	public void SetTag( eTag tag )
	{
		networkTag = tag;
	}
}
