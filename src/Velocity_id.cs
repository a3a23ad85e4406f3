/// <summary>
/// Indexes of the tumbling velocity in a velocity field's short array.
/// </summary>
public enum Velocity_id
{
	TRUMBLING_X = 0,
	TRUMBLING_Y = 1
}
