/// <summary>
/// Indexes of the tumbling velocity in a velocity field's short array.
/// </summary>
public enum Velocity_id
{
	TUMBLING_X = 0,
	TUMBLING_Y = 1
}
