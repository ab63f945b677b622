/// <summary>
/// The value is also the 1-based sub-level index of a level (Normal is sub-level 1).
/// </summary>
public enum EDifficulty
{
	Normal = 1,
	Hard = 2,
	VeryHard = 3
}
