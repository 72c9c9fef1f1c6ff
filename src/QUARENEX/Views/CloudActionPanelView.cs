/*
 * Shows a cloud-save panel in one of two modes chosen by Init: a backup mode that uploads the
 * save, or a restore prompt that asks the player to accept or reject a cloud copy. Init picks a
 * language code and fills every label from per-language tables keyed by that code. The upload
 * button commits user data and calls CloudService.UploadDatabaseToCloud. Its callback swaps the
 * backup container for a result container showing success or failure. In restore mode the reject
 * and restore buttons pass false or true to the callback given to Init, so Init must run before
 * any button handler.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using QUARENEX.Managers;
using QUARENEX.Services;
using System;
using DG.Tweening;

namespace QUARENEX.Views
{
	public class CloudActionPanelView : BasePanelView
	{
		/// <summary>
		/// Backing field for the CloudService property; stays null until that property is first
		/// read.
		/// </summary>
		CloudService _CloudService;

		/// <summary>
		/// Mode flag set by Init: true shows the restore prompt, false shows the backup panel.
		/// </summary>
		bool _restore = true;
		/// <summary>
		/// Supplied by Init; the restore button invokes it with true and the reject button with
		/// false.
		/// </summary>
		System.Action<bool> _restoreCallback = null;

		public GameObject ResultContainer;
		public Text ResultText;
		public Text ResultDescriptionText;
		public Image ResultIcon;
		public Text ConfirmButtonText;

		public GameObject BackupContainer;
		public Text BackupText;
		public Text BackupDescriptionText;
		public GameObject LastUploadFrame;
		public Text LastUploadText;
		public Text UploadButtonText;

		public GameObject RestoreContainer;
		public Text RestoreText;
		public Text RestoreDescriptionText;
		public Text RestoreDescriptionText2;
		public Text RejectButtonText;
		public Text RestoreButtonText;

		public Button CloseButton;
		/// <summary>
		/// Resolves the service from Melsatra.SC on first access and caches it, so later reads skip
		/// the resolve.
		/// </summary>
		public CloudService CloudService{
			get{
				if (_CloudService == null){
					_CloudService = Melsatra.SC.Resolve<CloudService> ();
				}
				return _CloudService;
			}
		}


		/// <summary>
		/// Key used for every text table below; it stays "EN" until Init replaces it.
		/// </summary>
		private string _language = "EN";
		/// <summary>
		/// Every text table maps the same six codes (EN, zhTW, zhCN, FR, JP, KR) to a string.
		/// Lookups use the indexer, so _language must be one of these keys.
		/// </summary>
		private Dictionary<string, string> CloudActionPanelText1 = new Dictionary<string, string>(){
			{ "EN", "Last upload:"  },
			{ "zhTW", "最後上傳時間:"  },
			{ "zhCN", "最后上传时间:"  },
			{ "FR", "Dernier chargement\u00A0:"  },
			{ "JP", "更新:"  },
			{ "KR", "마지막 업로드:"  }

		};

		private Dictionary<string, string> CloudActionPanelText2 = new Dictionary<string, string>(){
			{ "EN", "Cloud save success!"  },
			{ "zhTW", "雲端儲存成功!"  },
			{ "zhCN", "云端储存成功!"  },
			{ "FR", "Sauvegarde dans le cloud réussie\u00A0!"  },
			{ "JP", "クラウドセーブ 完了！"  },
			{ "KR", "클라우드 저장 성공!"  }

		};

		private Dictionary<string, string> CloudActionPanelText3 = new Dictionary<string, string>(){
			{ "EN", "Cloud save failed!"  },
			{ "zhTW", "雲端儲存失敗!"  },
			{ "zhCN", "云端储存失败!"  },
			{ "FR", "Échec de la sauvegarde dans le cloud\u00A0!"  },
			{ "JP", "クラウドセーブ 失敗！"  },
			{ "KR", "클라우드 저장 실패!"  }

		};

		/// <summary>
		/// Failure description shown under the CloudActionPanelText3 title when an upload fails.
		/// </summary>
		private Dictionary<string, string> CloudActionPanelText4 = new Dictionary<string, string>(){
			{ "EN", "Cloud save failed, go to Settings > iCloud to check if you have signed into iCloud."  },
			{ "zhTW", "雲端儲存失敗! 請重新登入iCloud."  },
			{ "zhCN", "云端储存失败! 请重新登入iCloud."  },
			{ "FR", "La sauvegarde dans le cloud a échoué, allez à Paramètres > iCloud pour vérifier si vous êtes connecté(e) à iCloud."  },
			{ "JP", "クラウドセーブができませんでした。 「設定」>「iCloud」で、iCloud にサインインしているかご確認ください"  },
			{ "KR", "클라우드 저장 실패. 설정 > iCloud로 가서 iCloud에 로그인되어 있는지 확인하세요."  }


		};

		private Dictionary<string, string> CloudConfirmText = new Dictionary<string, string>(){
			{"EN", "OKAY"},
			{"zhTW", "好"},
			{"zhCN", "好"},
			{"FR", "OK"},
			{"JP", "OK"},
			{"KR", "확인"}
		};

		private Dictionary<string, string> CloudActionPanelText5 = new Dictionary<string, string>(){
			{"EN", "Cloud Save"},
			{"zhTW", "雲端儲存"},
			{"zhCN", "云端储存"},
			{"FR", "Sauvegarde dans le cloud"},
			{"JP", "クラウドセーブ"},
			{"KR", "클라우드 저장"}

		};

		private Dictionary<string, string> CloudActionPanelText6 = new Dictionary<string, string>(){
			{"EN", "After your first upload, your save will be automatically uploaded in the future."},
			{"zhTW", "在第一次儲存成功後, 我們將定期備份你的遊戲記錄."},
			{"zhCN", "在第一次储存成功后, 我们将定期备份你的游戏记录."},
			{"FR", "Après votre premier chargement, vos futures sauvegardes seront automatiquement chargées."},
			{"JP", "一度アップロードを行えば、その後は 自動で定期的にアップロードされます"},
			{"KR", "처음으로 업로드를 하면, 그 뒤부터는 자동으로 저장이 업로드됩니다."}

		};

		private Dictionary<string, string> CloudUploadText = new Dictionary<string, string>(){
			{ "EN", "Upload" },
			{ "zhTW", "上傳" },
			{ "zhCN", "上传" },
			{ "FR", "Charger" },
			{ "JP", "アップロード" },
			{ "KR", "업로드" }
		};

		private Dictionary<string, string> CloudActionPanelText7 = new Dictionary<string, string> (){
			{ "EN", "Cloud Restore" },
			{ "zhTW", "復原遊戲記錄" },
			{ "zhCN", "复原游戏记录" },
			{ "FR", "Restaurer le cloud" },
			{ "JP", "クラウド復元" },
			{ "KR", "클라우드 복원" }
		};

		/// <summary>
		/// Restore prompt body; CloudActionPanelText9 supplies its second line.
		/// </summary>
		private Dictionary<string, string> CloudActionPanelText8 = new Dictionary<string, string>() {
			{ "EN", "We have detected a uploaded cloud version of the game, use that saved file?" },
			{ "zhTW", "我們找到你有上傳了的遊戲記錄, 是否使用?" },
			{ "zhCN", "我们找到你有上传了的游戏记录, 是否使用?" },
			{ "FR", "Nous avons détecté une version du jeu dans le cloud, utiliser ce fichier sauvegardé\u00A0?" },
			{ "JP", "クラウドにアップロードされているセーブデータを 発見しました。そのセーブファイルを使いますか？" },
			{ "KR", "업로드된 클라우드 버전이 발견되었습니다. 해당 저장 파일을 사용하시겠습니까?" }

		};
		private Dictionary<string, string> CloudActionPanelText9 = new Dictionary<string, string>() {
			{ "EN", "You can restore once per day!" },
			{ "zhTW", "每天只可以復原一次." },
			{ "zhCN", "每天只可以复原一次." },
			{ "FR", "Vous pouvez restaurer une fois par jour\u00A0!" },
			{ "JP", "復元は1日に1度しかできません！" },
			{ "KR", "복원은 하루에 한 번만 할 수 있습니다!" }

		};


		private Dictionary<string, string> CloudRejectText = new Dictionary<string, string>() {
			{ "EN", "No Thanks" },
			{ "zhTW", "不用了" },
			{ "zhCN", "不用了" },
			{ "FR", "Non, merci" },
			{ "JP", "見ないよ" },
			{ "KR", "괜찮습니다" }

		};
		private Dictionary<string, string> CloudRestoreText = new Dictionary<string, string>() {
			{ "EN", "Restore" },
			{ "zhTW", "使用" },
			{ "zhCN", "使用" },
			{ "FR", "Restaurer" },
			{ "JP", "復元" },
			{ "KR", "복원" }

		};


		/// <summary>
		/// Sets the mode and callback, resolves the language, and activates exactly one of the
		/// backup or restore containers, with the result container hidden.
		/// </summary>
		public void Init(bool restore = true, Action<bool> restoreCallback = null)
		{
			_restore = restore;
			_restoreCallback = restoreCallback;
			// A stored "language" preference wins. Otherwise the system language is mapped to a
			// table key, and any language not listed falls back to "EN".
			if (!PlayerPrefs.HasKey ("language")) {
				if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
					_language = "zhTW";
				} else if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
					_language = "zhCN";
				} else if (Application.systemLanguage == SystemLanguage.French) {
					_language = "FR";
				} else if (Application.systemLanguage == SystemLanguage.Japanese) {
					_language = "JP";
				} else if (Application.systemLanguage == SystemLanguage.Korean) {
					_language = "KR";
				} else {
					_language = "EN";
				}
			} else {
				// The stored string is used as is, so it has to match one of the table keys.
				_language = PlayerPrefs.GetString ("language");
			}
				
			BackupContainer.SetActive(!_restore);
			RestoreContainer.SetActive(_restore);
			ResultContainer.SetActive(false);
			if (!_restore) {
				BackupText.text = CloudActionPanelText5 [_language];
				BackupDescriptionText.text = CloudActionPanelText6 [_language];
				UploadButtonText.text = CloudUploadText [_language];
				// The last-upload line appears only once the "last_cloud_save_date" key exists.
				// For example, EN with a stored value X gives "Last upload: X".
				if (PlayerPrefs.HasKey ("last_cloud_save_date")) {
					LastUploadFrame.SetActive (true);
					LastUploadText.text = string.Format (CloudActionPanelText1 [_language] + " {0}", PlayerPrefs.GetString ("last_cloud_save_date"));
				} else {
					LastUploadFrame.SetActive (false);
				}
				// Only backup mode can be closed freely; restore mode hides Close, so the player
				// must answer with reject or restore.
				CloseButton.gameObject.SetActive (true);

			} else {
				RestoreText.text = CloudActionPanelText7 [_language];
				RestoreDescriptionText.text = CloudActionPanelText8 [_language];
				RestoreDescriptionText2.text = CloudActionPanelText9 [_language];
				RejectButtonText.text = CloudRejectText [_language];
				RestoreButtonText.text = CloudRestoreText [_language];
				CloseButton.gameObject.SetActive (false);
			}

		}

		public void OnUploadButtonClick()
        {
            SoundManager.PlayButtonGeneral();

            // Pending user changes are committed, first the unit of work and then the database,
            // before the upload is requested.
            UserService.CommitUnitOfWork();
            UserService.CommitDatabase();

			// The callback runs after the upload finishes, replacing the backup container with the
			// result container. The bool chooses the icon and texts.
			CloudService.UploadDatabaseToCloud((result) => {
				BackupContainer.SetActive(false);
				ResultContainer.SetActive(true);
				if (result){
					ResultIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cloud");
					ResultText.text = CloudActionPanelText2 [_language];
					// The success description repeats the success title, then adds the last-upload
					// line. The date is read from PlayerPrefs when the callback runs.
					ResultDescriptionText.text = CloudActionPanelText2 [_language] + "\n"+ string.Format(CloudActionPanelText1 [_language] + " {0}", PlayerPrefs.GetString("last_cloud_save_date"));
				} else{
					ResultIcon.sprite = ViewManager.UIAtlas.GetSprite("icon_cloud_fail");
					ResultText.text = CloudActionPanelText3 [_language];
					ResultDescriptionText.text = CloudActionPanelText4 [_language];
				}
				// The confirm label is set for both outcomes.
				ConfirmButtonText.text = CloudConfirmText [_language];
			});
		}

		public void OnRejectButtonClick(){
			if (SoundManager != null) {
				SoundManager.PlayButtonGeneral ();
			} 
			// Reports rejection (false) to the caller; the sound plays only when a SoundManager is
			// present.
			_restoreCallback (false);
		}

		public void OnRestoreButtonClick(){
			if (SoundManager != null) {
				SoundManager.PlayButtonGeneral ();
			} 
			_restoreCallback (true);
		}

		public void OnConfirmButtonClick(){
			if (SoundManager != null) {
				SoundManager.PlayButtonGeneral ();
			} 
			// The confirm button dismisses the panel through the base panel's Close.
			Close ();
		}
	}
}
