/*
 * Starts loading Globals.sceneToBeLoaded asynchronously at Start and copies the load's progress
 * onto the slider every frame.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour 
{
	public UISlider sldProgress;
	
	private AsyncOperation async;
		
	


	IEnumerator Start() 
	{		
		sldProgress.value = 0;
		async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Globals.sceneToBeLoaded);
		yield return async;
	}
	
	void Update()
	{
		if(async != null)
			sldProgress.value = async.progress;  		
	}

}
