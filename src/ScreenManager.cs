/*
 * Converts the device screen into a layout 768 units high, measured once in the constructor. For
 * 1280x720, nguiCoeff is 768/720, and screenWidthDiff and nguiScreenRight both come to about
 * 682.7, which is half the width in those units.
 */
using UnityEngine;

public class ScreenManager  {

	public float nguiScreenRight = 1024;
	public float screenWidthDiff;
	public float screenHeightDiff;
	public float screenWidth = 1024;
	public float screenHeight = 768;
	public float nguiCoeff = 1;
	
	
	public ScreenManager(){
		InitializeScreen();
	}
	
	
	public void InitializeScreen()
	{		
		this.screenWidth =  Screen.width;
		this.screenHeight = Screen.height;	
		this.screenWidthDiff = screenWidth * 768 / screenHeight / 2;							
		this.screenHeightDiff = 768 / 2;	
	
		this.nguiCoeff = 768 / screenHeight;
		this.nguiScreenRight = nguiCoeff * screenWidth - screenWidthDiff;
		
	}
}
