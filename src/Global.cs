/// <summary>
/// Values kept across scenes: curLevel is the level chosen in the level chooser, 0 when none is
/// chosen.
/// </summary>
public static class Global {

	public static int curLevel;
}
