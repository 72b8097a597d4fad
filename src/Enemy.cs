/// <summary>
/// An enemy unit's figure in battle: the same attack motion as a party unit, toward the party.
/// </summary>
public class Enemy : Party {
	public Enemy(){
		step = -30f;
	}
}
