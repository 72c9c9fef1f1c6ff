/*
 * Runs the splash screen. Awake makes the first logo, the splash group and the bottom icon
 * transparent. Start chooses a language code, loads the matching game logo sprite and positions
 * splash and logo by screen aspect. It then starts a tween sequence that ends by loading
 * MainScene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Opening : MonoBehaviour
{
	public Image MelsatraLogo;
	public CanvasGroup Splash;
	public Image GameLogo;
	public Image BottomIcon;

	public RectTransform SplashRect;
	public RectTransform GameLogoRect;

	private string _language = "EN";

	void Awake()
	{
		MelsatraLogo.color = new Color (1f,1f,1f,0f);
		Splash.alpha = 0f;
        BottomIcon.color = new Color(1f,1f,1f,0f);
	}

	void Start()
	{
		// A stored language preference wins. Otherwise the system language maps to one of six
		// codes, with EN as the default. The code is lowercased for the sprite path, so zhTW loads
		// splash_logo_zhtw.
		if(!PlayerPrefs.HasKey("language"))
		{
			if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
				_language = "zhTW";
			else if(Application.systemLanguage == SystemLanguage.ChineseSimplified)
				_language = "zhCN";
			else if(Application.systemLanguage == SystemLanguage.French)
				_language = "FR";
			else if(Application.systemLanguage == SystemLanguage.Japanese)
				_language = "JP";
			else if(Application.systemLanguage == SystemLanguage.Korean)
				_language = "KR";
			else
				_language = "EN";
		}
		else
		{
			_language = PlayerPrefs.GetString("language");
		}

        GameLogo.sprite = Resources.Load<Sprite>("Textures/Opening/splash_logo_" + _language.ToLower());
        GameLogo.SetNativeSize();

        // Camera aspect is width over height, so taller screens get smaller values. A 1080 by 1920
        // screen gives 0.5625 and places the game logo at y 374.
        if (Camera.main.aspect <= 0.6f)
        {
            SplashRect.anchoredPosition = Vector2.zero;
            GameLogoRect.anchoredPosition = new Vector2(0f, 374f);
		}
		else if (Camera.main.aspect <= 0.7f)
		{
			SplashRect.anchoredPosition = Vector2.zero;
			GameLogoRect.anchoredPosition = new Vector2(0f, 320f);
		}
		else
		{
			SplashRect.anchoredPosition = new Vector2(0f, -28f);
			GameLogoRect.anchoredPosition = new Vector2(0f, 300f);		
		}

        // Timeline: 0.2 s logo fade-in, 1 s hold, 0.1 s fade-out, then splash and bottom icon fade
        // in together over 0.2 s, a 1 s hold, and MainScene loads, 2.5 s in all.
        var _sequence = DOTween.Sequence();
		var _imageSequence = DOTween.Sequence();
		_imageSequence.Insert(0f,MelsatraLogo.DOFade(1f,0.2f));
		_sequence.Append(_imageSequence);
		_sequence.AppendInterval(1f);
		var _imageSequence2 = DOTween.Sequence();
		_imageSequence2.Insert(0f,MelsatraLogo.DOFade(0f,0.1f));
		_sequence.Append(_imageSequence2);
		var _gameLogoSequence = DOTween.Sequence();
		_gameLogoSequence.Insert(0f, Splash.DOFade(1f, 0.2f));
        _gameLogoSequence.Insert(0f, BottomIcon.DOFade(1f, 0.2f));
		_sequence.Append(_gameLogoSequence);
		_sequence.AppendInterval(1f);
		_sequence.OnComplete(() => {
			SceneManager.LoadScene ("MainScene");
		});
	}
}
