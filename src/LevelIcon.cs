/// <summary>
/// One hole on the level select or in a tournament queue. A value type: its fields are written in
/// place.
/// </summary>
public struct LevelIcon
{
	public int levelNumber;
	public int par;
	public PlanetName planet;
	public bool locked;
	public int shots;
}
