/// <summary>
/// Stored result of a cleared stage: one, two or three stars. Values below normal mean not cleared.
/// </summary>
public enum StageType
{
	normal = 4,
	perfect = 6,
	allCharUsed = 7
}
