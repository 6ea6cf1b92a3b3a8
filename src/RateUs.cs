/*
 * Shows a "Rate Us" prompt whose state is kept in the PlayerPrefs key "RateUs": 1 means not rated
 * yet and 2 means rated. Start sets that state, probes the network on a worker thread, and loads
 * three textures into GUI styles through coroutines. It also starts a 20 second timer. OnGUI draws
 * the prompt only when the app is unrated, a connection was found and the timer has run out. While
 * the prompt is shown, scaled time is paused. Yes stores 2 and opens the store link, and No hides
 * the prompt and restarts the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public partial class RateUs : MonoBehaviour
{
	public string _boxURL, _buttonYesURL, _buttonNoURL, _linkRateUs;
	public Color _boxTextColor, _buttonTextColor;
	private static RateUs _instance;
	private bool _isRate, _internet, _showRate;
	private GUIStyle _gUIStyleBox = new GUIStyle(), _gUIStyleButtonYes = new GUIStyle(), _gUIStyleButtonNo = new GUIStyle();
	private WWW wwwBox, wwwButtonYes, wwwButtonNo;

	void Awake()
	{
		// Only the first instance survives, and it persists across scene loads; any later copy
		// destroys itself.
		if(_instance)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start()
	{
		// GetInt returns 0 for a missing key, so a first run seeds the value 1.
		if(PlayerPrefs.GetInt("RateUs")==0)
		{
			PlayerPrefs.SetInt("RateUs",1);
		}

		// Only the value 2, written by the Yes button, counts as rated.
		_isRate = PlayerPrefs.GetInt("RateUs")==2;

		// GetHtmlFromUri returns "" on any exception or non-2xx status, so empty means no
		// connection; the request runs on a worker thread so that Start does not wait for it.
		Task.Run(() =>
		{
			if(GetHtmlFromUri("http://google.com")=="")
			{
				Debug.Log("Connection Not Found");
			}
			else
			{
				Debug.Log("Connection Found");

				_internet=true;
			}
		});

		StartCoroutine(CreateBox());
		StartCoroutine(CreateButtonYes());
		StartCoroutine(CreateButtonNo());
		StartCoroutine(ShowRate());
	}

	void OnGUI()
	{
		GUI.skin.box = _gUIStyleBox;

		if(!_isRate && _internet && _showRate)
		{
			// Both buttons set the scale back to 1. No does this before restarting ShowRate,
			// because WaitForSeconds uses scaled time and would never finish at 0.
			Time.timeScale = 0.0f;

			// Centred 500x300 box: on a 1920x1080 screen it starts at (710, 390).
			GUI.Box(new Rect((Screen.width/2)-250,(Screen.height/2)-150,500,300),"Rate Us");

			if(GUI.Button(new Rect((Screen.width/2)-150,(Screen.height/2)-45,300,70),"Yes",_gUIStyleButtonYes))
			{
				// Appends the app identifier to the configured link.
				Application.OpenURL(_linkRateUs+""+Application.identifier);
				PlayerPrefs.SetInt("RateUs",2);
				_isRate = true;
				Time.timeScale = 1.0f;
			}
				
			if(GUI.Button(new Rect((Screen.width/2)-150,(Screen.height/2)+40,300,70),"No",_gUIStyleButtonNo))
			{
				_showRate=false;
				Time.timeScale = 1.0f;
				StartCoroutine(ShowRate());
			}
		}
	}

	IEnumerator CreateBox()
	{
		using(wwwBox = new WWW(_boxURL))
		{
			yield return wwwBox;

			// The style has no background until this download finishes.
			_gUIStyleBox.normal.background = wwwBox.texture;
			_gUIStyleBox.normal.textColor = _boxTextColor;
			
			_gUIStyleBox.padding.top = 25;
			_gUIStyleBox.fontSize=0;
			_gUIStyleBox.fontStyle=FontStyle.Bold;
			_gUIStyleBox.alignment=TextAnchor.UpperCenter;
			
			_gUIStyleBox.fixedWidth=500;
			_gUIStyleBox.fixedHeight=300;
		}
	}

	IEnumerator CreateButtonYes()
	{
		using(wwwButtonYes = new WWW(_buttonYesURL))
		{
			yield return wwwButtonYes;

			_gUIStyleButtonYes.normal.background = wwwButtonYes.texture;
			_gUIStyleButtonYes.normal.textColor = _buttonTextColor;

			_gUIStyleButtonYes.padding.top = 18;
			_gUIStyleButtonYes.fontSize=0;
			_gUIStyleButtonYes.fontStyle=FontStyle.Bold;
			_gUIStyleButtonYes.alignment=TextAnchor.UpperCenter;

			_gUIStyleButtonYes.fixedWidth=300;
			_gUIStyleButtonYes.fixedHeight=70;
		}
	}

	IEnumerator CreateButtonNo()
	{
		using(wwwButtonNo = new WWW(_buttonNoURL))
		{
			yield return wwwButtonNo;

			_gUIStyleButtonNo.normal.background=wwwButtonNo.texture;
			_gUIStyleButtonNo.normal.textColor = _buttonTextColor;
			
			_gUIStyleButtonNo.padding.top=18;
			_gUIStyleButtonNo.fontSize=0;
			_gUIStyleButtonNo.fontStyle=FontStyle.Bold;
			_gUIStyleButtonNo.alignment=TextAnchor.UpperCenter;
			
			_gUIStyleButtonNo.fixedWidth=300;
			_gUIStyleButtonNo.fixedHeight=70;
		}
	}

	IEnumerator ShowRate()
	{
		yield return new WaitForSeconds(20.0f);
		_showRate=true;
	}

	public string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);

		try
		{
			using(HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				// Statuses 200 through 298 count as success.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				
				if (isSuccess)
				{
					using(StreamReader reader = new StreamReader(resp.GetResponseStream()))
					{
						//We are limiting the array to 80 so we don't have
						//to parse the entire html document
						char[] cs = new char[80];
						
						// Unfilled slots stay '\0' and are still appended, so a successful read
						// always yields 80 characters.
						reader.Read(cs, 0, cs.Length);
						
						foreach(char ch in cs)
						{
							html +=ch;
						}
					}
				}
			}
		}
		catch
		{
			return "";
		}
		
		return html;
	}
}
