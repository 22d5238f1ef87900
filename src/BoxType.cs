/// <summary>
/// Field object kinds; the first three index TankManager's box pools, in order.
/// </summary>
public enum BoxType
{
	SMALL_BOX, BIG_BOX, HUGE_BOX, BULLET
}
