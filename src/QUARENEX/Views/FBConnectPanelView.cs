/*
 * Runs the Facebook connect flow: log in, fetch any saved data, then show a success or failure
 * container, with a loading view covering the wait. Init resets the panel to the connect container
 * and stores an optional callback. The callback runs once the flow ends on any path. Confirm
 * closes the panel and opens the save panel only when a save was fetched.
 */
using System;
using QUARENEX.Services;
using Melsatra;
using UnityEngine;

namespace QUARENEX.Views
{
    public class FBConnectPanelView : BasePanelView
    {
        private QUARENEXFacebookService _FacebookService;

        public GameObject ConnectContainer;
        public GameObject ConnectSuccessContainer;
        public GameObject ConnectFailContainer;

        /// <summary>
        /// Resolves the service lazily from SC and tries again on later reads while it is still
        /// null.
        /// </summary>
        public QUARENEXFacebookService FacebookService
        {
            get
            {
                if (_FacebookService == null)
                {
                    SC.TryResolve(out _FacebookService);
                }

                return _FacebookService;
            }
        }

        private FBSaveDataInfo _fbSaveDataInfo;
        private Action _connectCallback;
        /// <summary>
        /// Each Init replaces the callback and shows only the connect container.
        /// </summary>
        public void Init(Action connectCallback = null)
        {
            _connectCallback = connectCallback;

            ConnectContainer.SetActive(true);
            ConnectSuccessContainer.SetActive(false);
            ConnectFailContainer.SetActive(false);

            RefreshLanguage();
        }

        public void OnConnectButtonClick()
        {
            // The panel hides while the loading text shows. Each callback path below re-activates
            // it and closes the loading view.
            gameObject.SetActive(false);
            
            ViewManager.LoadingTextView.Show(true);
            ViewManager.LoadingTextView.Init();

            FacebookService.Login((success) =>
            {
                if (success)
                {
                    FacebookService.GetData((serverSuccess, data) =>
                    {
                        gameObject.SetActive(true);
                        
                        ViewManager.LoadingTextView.Close();
                        
                        // Set true when data exists or the fetch failed, so that a save which
                        // could not be read is not overwritten by this game.
                        FacebookService.HasSaveToRestore = data != null || !serverSuccess;
                        
                        Debug.Log("--- facebook server success: " + serverSuccess + ", data not null: " + (data != null));

                        // On a successful fetch the data is kept even if null.
                        // OnConfirmButtonClick then decides whether to open the save panel.
                        if (serverSuccess)
                        {
                            ConnectContainer.SetActive(false);
                            ConnectSuccessContainer.SetActive(true);
                            _fbSaveDataInfo = data;

                            ViewManager.HUDView.HideFacebookConnectButton();
                        }
                        else
                        {
                            ConnectContainer.SetActive(false);
                            ConnectFailContainer.SetActive(true);
                            
                            // Cleared so a failed fetch never leads to the save panel.
                            _fbSaveDataInfo = null;
                        }
                        
                        // The callback fires after both fetch outcomes, and also after a failed
                        // login below.
                        if (_connectCallback != null)
                        {
                            _connectCallback();
                        }
                    });
                }
                else
                {
                    Debug.Log("--- facebook connect failed");
                    
                    gameObject.SetActive(true);
                    
                    ViewManager.LoadingTextView.Close();
                    
                    ConnectContainer.SetActive(false);
                    ConnectFailContainer.SetActive(true);
                    
                    if (_connectCallback != null)
                    {
                        _connectCallback();
                    }
                }
            });
        }

        public void OnConfirmButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            Close();

            // The save panel opens only when the fetch returned data. The data is handed to it
            // after it is shown.
            if(_fbSaveDataInfo != null)
            {
                ViewManager.FBSavePanelView.Show(true);
                ViewManager.FBSavePanelView.Init(_fbSaveDataInfo);
            }
        }
    }
}
