/// <summary>
/// The screen edge a menu item hides behind.
/// </summary>
public enum ScreenOrientation
{
	Left,
	Right,
	Top,
	Bottom
}
