/// <summary>
/// One world of the level select. A value type: RotatePlanet writes its fields in place.
/// </summary>
public struct ThemeDetails
{
	public string worldName;
	public int levelCount;
	// Par of each hole, by hole index.
	public int[] pars;
	public int unlocked;
	public float percentComplete;
	public string saveTag;
	public string difficulty;
	public bool released;
	// Prefab worlds share one scene, saveTag_X.
	public bool prefab;
}
