/*
 * Shows or hides the whole element, and Init always starts the progress marker unearned until
 * UpdateProgress sets it.
 */
using System;
using QUARENEX.Business;
using UnityEngine;
using UnityEngine.UI;


namespace QUARENEX.Views
{
	public class ShopGachaProgressView : BaseElementView
	{
		public GameObject Progress;

		public void Init(bool show)
		{
			gameObject.SetActive(show);
			UpdateProgress(false);
		}

		public void UpdateProgress(bool earned)
		{
			Progress.SetActive(earned);
		}
	}
}
