/// <summary>
/// How MenuItemScaler fades alpha while growing: None, to zero, or to one.
/// </summary>
public enum AlphaTweenType
{
	None,
	ToZero,
	ToOne
}
