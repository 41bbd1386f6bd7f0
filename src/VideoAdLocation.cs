public enum VideoAdLocation
{
	Resurrection
}
