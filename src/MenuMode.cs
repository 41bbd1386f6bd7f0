public enum MenuMode
{
	Career
}
