using UnityEngine;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;

public class ProgressBar : MonoBehaviour 
{
	public Image Bar;
	public Text Text;
	
	LoadingScreen loadingScreen;
	
	// Use this for initialization
	void Start () {
		// Requires a LoadingScreen on the same GameObject, otherwise Update throws.
		loadingScreen = GetComponent<LoadingScreen>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Bar != null) {
			Bar.fillAmount = loadingScreen.Progress;
		}
		if (Text != null) {
			// Progress is taken as 0..1 and truncated; for example 0.456 shows 45%.
			Text.text = (int)(loadingScreen.Progress * 100) + "%";
		}
	}
}
