/// <summary>
/// Values shared across scenes.
/// </summary>
public class Globals
{
	public static int selectedCarIndex = 0;
	public static bool showWeatherEffects = true;
	public static string sceneToBeLoaded = "";
	public static VideoAdLocation videoAdLocation = VideoAdLocation.Resurrection;
}
