/*
 * Static helpers for estimating screen size and formatting numbers with thousands separators.
 */
using UnityEngine;

public class Helper 
{
	public Helper ()
	{
	}
	
	
	public static float getScreenSizeInches(){
		//use pythagoras to calculate screen size in pixels. this could be inaccurate is not a true rect
		float screenSizePixels = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height));
		
		// convert number of pixels to inches using dpi
		screenSizePixels /= (Screen.dpi + 1);
		return screenSizePixels;
	}
	
	public static float getScreenSizePixels(){
		return Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height));
	}
	
	public static bool isLargeScreen(){
		float screenSizePixels = getScreenSizePixels();
		float screenSizeInches = getScreenSizeInches();
		// A screen counts as large when it is over 8 inches with a dpi above 5, or over 1500
		// pixels diagonally in any case.
		return (screenSizeInches > 8 && Screen.dpi > 5) || (screenSizePixels > 1500);
	}
	
	public static string formatLargeNumber(int number){
		string delimiter = ",";
		string sign = string.Empty;
		if(number < 0 ){
			number = -number;
			sign = "-";
		}
		
		string i = string.Empty + number;
		// A comma is inserted every three digits from the right: 1234567 becomes "1,234,567", and
		// -4500 becomes "-4,500".
		for (int j = i.Length; j > 3; ) {
		  j -= 3;
		  i = i.Substring(0, j) + delimiter + i.Substring(j);
		}
		return sign + i;
	}
}
