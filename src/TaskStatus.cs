/// <summary>
/// Task entity states: 0 in progress, 1 ready to hand in, 2 failed.
/// </summary>
public static class TaskStatus
{
	public const byte RECEIVED_BUT_UNDONE = 0, DONE = 1, FAILED = 2;
}
