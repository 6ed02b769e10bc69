/// <summary>
/// Identifies each mission pool; MissionPool.id and Mission.poolId take these values.
/// </summary>
public enum MissionPoolType
{
	Classic,
	Aliens,
	Motordrome,
	Halloween,
	Christmas,
	Dinosaurs
}
