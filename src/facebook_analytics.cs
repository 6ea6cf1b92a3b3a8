using UnityEngine;
using Facebook.Unity;

public class facebook_analytics : MonoBehaviour
{
	void Awake ()
	{
		// ActivateApp needs an initialized SDK, so when FB is not ready it is called from the Init
		// callback instead.
		if(FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			//Handle FB.Init
			FB.Init( () => {
				FB.ActivateApp();
			});
		}
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
