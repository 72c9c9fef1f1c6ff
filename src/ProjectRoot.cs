/*
 * Drives app startup from Awake and teardown on quit or reset. Awake fills the static application
 * details table and starts the loading screen and sound manager. It then chains cloud, database
 * and user service setup through callbacks, so each step begins only when the one before calls
 * back. Creating the user service starts PreloadScene. That coroutine registers further services,
 * initializes user data inside one database transaction, and starts the update manager and then,
 * from its callback, the view manager. Services go to SC.RegisterSingleton as they are made.
 * _previousVersion and _firstLaunch carry results of earlier steps to the managers that start
 * later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using SQLite;
using Melsatra;
using Melsatra.Data;
using QUARENEX.Services;
using QUARENEX.Managers;

#pragma warning disable 0618
public class ProjectRoot : MonoBehaviour
{
    public ProjectSQLiteDatabaseService Database;

    public UserService UserService;

    private TenjinService _TenjinService;
    private IAPService _IAPService;

    public ApplicationSkin ApplicationSkin;
    public ProjectApplicationDetails[] ApplicationDetailsSettings;

    public ViewManager ViewManager;

    public UpdateManager UpdateManager;

    public SoundManager SoundManager;

    IList<int> _previousVersion;

    bool _firstLaunch;

    public ApplicationDetails CurrentApplicationDetails
    {
        // Indexes the array by the enum's integer value, so ApplicationDetailsSettings needs an
        // element at every skin value's index or this throws.
        get { return ApplicationDetailsSettings[(int)ApplicationSkin]; }
    }

    /// <summary>
    /// Holds RegisterDatabase's callback until the first Connected event. It is then nulled so
    /// later connections do not rerun the startup chain.
    /// </summary>
    private Action _connectedCallback = null;

    void Awake()
    {
        Application.targetFrameRate = 50;

        // Only skins missing from the static table are added, so a later Awake adds no duplicate
        // key. Entries already present keep their earlier details.
        foreach (ApplicationSkin skinId in Enum.GetValues(typeof(ApplicationSkin)))
        {
            if (!ApplicationDetails.Has(skinId))
            {
                ApplicationDetails.Add(skinId, ApplicationDetailsSettings[(int)skinId]);
            }
        }

        ApplicationDetails.CurrentSkin = ApplicationSkin;

        ViewManager.InitLoadingScreen();

        RegisterSoundManager();

        // On the cloud restore path the callback is never called, so database and user setup do
        // not run from this Awake.
        RegisterCloudService(() =>
        {
            RegisterDatabase(() =>
            {
                RegisterUserService();
            });
        });
    }

    void RegisterSoundManager()
    {
        SC.RegisterSingleton<SoundManager>(SoundManager);
        SoundManager.Init();
    }

    void RegisterCloudService(Action callback = null)
    {
        var cloudService = new CloudService();
        SC.RegisterSingleton<CloudService>(cloudService);

        // With the stored app-version key present, a device that also has a saved cloud date
        // uploads its database in the background. Startup continues at once without waiting for
        // the upload. Without the key, the cloud copy is fetched first, and if it holds a cloud_db
        // file the player chooses whether to restore it.
        if (PlayerPrefs.HasKey("quarenex_app_version"))
        {
            Debug.Log("--- no cloud backup");
            if (PlayerPrefs.HasKey("last_cloud_save_date"))
            {
                cloudService.Init(inited =>
                {
                    if (inited) cloudService.UploadDatabaseToCloud();
                });
            }

            if (callback != null)
            {
                callback();
            }
        }
        else
        {
            Debug.Log("--- has cloud backup");
            cloudService.Init(inited =>
            {
                if (inited)
                {
                    cloudService.GetDatabaseFromCloud(data =>
                    {
                        if (data != null && data.HasFileKey("cloud_db"))
                        {
                            ViewManager.CloudActionPanelView.Show(true);
                            ViewManager.CloudActionPanelView.Init(true, restore=>
                            {
                                ViewManager.CloudActionPanelView.Close();
                                if (restore)
                                {
                                    // Passes the cloud data and the user database file name to
                                    // RestoreDatabaseFromCloud, then loads MainScene without
                                    // calling back. Declining, missing data or a failed init all
                                    // fall through to the callback.
                                    cloudService.RestoreDatabaseFromCloud(data, "user.gamedata");
                                    UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
                                }
                                else
                                {
                                    if (callback != null)
                                    {
                                        callback();
                                    }
                                }
                            });
                        }
                        else
                        {
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                    });
                }
                else
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            });
        }
    }

    void RegisterDatabase(Action callback = null)
    {
        UnitOfWork unitOfWork = null;
        unitOfWork = new UnitOfWork();
        SC.RegisterSingleton<IUnitOfWork>(unitOfWork);

        Database = new ProjectSQLiteDatabaseService();
        _connectedCallback = callback;

        // Without the stored key the default is the current version, so on a first run the
        // previous and current versions are equal. That value goes to Upgrade and later to
        // ViewManager.Init.
        string previousVersion = PlayerPrefs.GetString("quarenex_app_version", ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
        Debug.Log("previous version: " + previousVersion + ", current version: " + ProjectApplicationDetails.CurrentDetails.ApplicationVersion);
        _previousVersion = ApplicationDetails.GetApplicationVersion(previousVersion);

        // Both handlers are attached before Database.Init, so a connection made during Init still
        // reaches them. Each Connected runs Upgrade and points the unit of work and the static
        // data-access references at the new connection. The startup callback runs only the first
        // time.
        Database.Connected += connection =>
        {
            Database.Upgrade(_previousVersion);

            Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
            unitOfWork.Connection = connection;
            IDataAccessObjectExtensionMethods.Connection = connection;

            if (_connectedCallback != null)
            {
                _connectedCallback();
                _connectedCallback = null;
            }
        };
        // Sets the same references to null so they do not hold the closed connection.
        Database.Disconnected += () =>
        {
            Melsatra.Data.IDataAccessObjectExtensionMethods.UnitOfWork = null;
            unitOfWork.Connection = null;
            IDataAccessObjectExtensionMethods.Connection = null;
        };

        Database.Init("user.gamedata", "app.gamedata");

        SC.RegisterSingleton<ProjectSQLiteDatabaseService>(Database);
    }

    void RegisterUserService()
    {
        // Reached only after the database has connected, through the callback chain in Awake.
        UserService = new UserService();
        SC.RegisterSingleton<UserService>(UserService);

        StartCoroutine(PreloadScene());
    }

    void RegisterFacebookService()
    {
        // GameObject.Find looks the service object up by name. If none exists it returns null, and
        // GetComponent throws. Startup does not wait for the init result, which is only logged.
        var facebookObject = GameObject.Find("FacebookService");
        var facebookService = facebookObject.GetComponent<Melsatra.SocialPlatformService.FacebookService>();
        var fbService = new QUARENEXFacebookService();
        SC.RegisterSingleton<QUARENEXFacebookService>(fbService);

        fbService.Init(facebookService, inited =>
        {
            if (!inited)
            {
                Debug.Log("failed to init facebook service");
            }
            else
            {
                Debug.Log("facebook service init success!");
            }
            Debug.Log("IsFBHadLogined: " + fbService.IsFBHadLogined);
            Debug.Log("IsLoggedIn: " + fbService.IsLoggedIn);
        });
    }

    public void RegisterAdsService()
    {
        Melsatra.AdsService.IronSourceService ironSource = FindObjectOfType<Melsatra.AdsService.IronSourceService>();
        Melsatra.AdsService.IAdsService adsService = ironSource;
        Melsatra.AdsService.ClientIronSourceConfig config = new Melsatra.AdsService.ClientIronSourceConfig();
        config.UserId = SystemInfo.deviceUniqueIdentifier;
        config.AppVersion = CurrentApplicationDetails.ApplicationVersion;
        config.IronSourceAppKey = ProjectApplicationDetails.CurrentDetails.IronSourceInfo.AppId;
        foreach (var zone in ProjectApplicationDetails.CurrentDetails.IronSourceInfo.ZoneInfo)
        {
            // Each zone name maps to its zone id, and a repeated name keeps the last id.
            config.ZoneIdDictionary[zone.Name] = zone.ZoneID;
        }

        adsService.Init(config);
        SC.RegisterSingleton<Melsatra.AdsService.IAdsService>(adsService);
        Debug.Log("init adsservice");

        IronSource.Agent.validateIntegration();

        adsService.RequestAds();
    }

    public void RegisterAppsFlyerService()
    {
        var afService = new AppsFlyerService();
        SC.RegisterSingleton<AppsFlyerService>(afService);
        afService.Init();
    }

    public void RegisterTenjinService()
    {
        _TenjinService = new TenjinService();
        _TenjinService.Init();
        SC.RegisterSingleton<TenjinService>(_TenjinService);
    }

    public void RegisterServerMailService()
    {
        var serverMailService = new ServerMailService();
        SC.RegisterSingleton<ServerMailService>(serverMailService);
        // Reads Database.Connection, so this must run after the database has connected, as it does
        // from PreloadScene.
        serverMailService.Init(Database.Connection);
    }

    public void RegisterServerEventService()
    {
        var serverEventService = new ServerEventService();
        SC.RegisterSingleton<ServerEventService>(serverEventService);
        serverEventService.Init();
    }

    public void RegisterSocialService()
    {
        var socialService = new SocialService();
        SC.RegisterSingleton<SocialService>(socialService);

        Debug.Log("try login google play.");

        // Runs once the sign-in attempt ends, whether it succeeded or not, so the social service
        // init depends only on CanInitAtBegin.
        Action act = () =>
        {
            if (socialService.CanInitAtBegin()) socialService.Init(null);
        };

        GooglePlayGames.PlayGamesPlatform.Activate();

        if (!GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                if (success) Debug.Log("sign in play services");
                else Debug.Log("not sign in play services");

                act();
            }, true);
        }
        else
        {
            Debug.Log("We're already signed in play services");
            act();
        }
    }

    public void RegisterNotificationService()
    {
        var notiService = new NotificationService();
        SC.RegisterSingleton<NotificationService>(notiService);
        notiService.Init(UserService);
    }

    IEnumerator PreloadScene()
    {
        RegisterFacebookService();
        RegisterAdsService();
        RegisterAppsFlyerService();
        RegisterTenjinService();

        Debug.Log("start loading!");

        // Waits for the user service's preload coroutine to finish before any user data is
        // initialized.
        yield return StartCoroutine(UserService.PreloadAsync());

        // All the Init and Update calls up to Commit run in one transaction. An exception in any
        // of them ends the coroutine before Commit and before the later services start.
        Database.Connection.BeginTransaction();

        // Taken before the Init calls below and kept for UpdateManager.Init.
        _firstLaunch = UserService.CheckFirstLaunch();
        UserService.InitUpdateConstraints();

        UserService.InitUserBuff();
        UserService.InitUserPlayerSkill();
        UserService.InitUserCookSpot();
        UserService.InitUserCustomization();
        UserService.InitUserCustomizationSpot();
        UserService.InitUserIngredient();
        UserService.InitUserRecipe();
        UserService.InitUserTag();
        UserService.InitUserShopSlot();
        UserService.InitUserShopGacha();
        UserService.InitUserFirstOpen();
        UserService.InitUserTool();
        UserService.InitUserToolSpot();
        UserService.InitUserTriggerEvent();

        UserService.InitUserTutorial();
        UserService.InitUserAchievement();
        UserService.InitUserChefChallengeRecipe();
        UserService.InitUserEventChallengeRecipe();
        UserService.InitUserEventSeat();
        UserService.InitUserStoreProduct();
        UserService.InitUserStarterPack();
        UserService.InitUserFBInviteReward();

        UserService.InitLanguage();
        UserService.UpdateHasAchievementReward();

        Database.Connection.Commit();

        Debug.Log("complete loading!");

        // Sets DOTween's capacity to 50 tweeners and 10 sequences.
        DG.Tweening.DOTween.SetTweensCapacity(50, 10);

        // These start after Commit. The server mail service reads Database.Connection, and the
        // notification service takes the user service.
        RegisterServerMailService();
        RegisterServerEventService();
        RegisterNotificationService();
        RegisterSocialService();

        // Run only after the services above are registered.
        UserService.UpdateHasUserRefund();
        UserService.UpdateHasServerMail(false, true);
        UserService.UpdateServerEvent();

        // The view manager starts only when UpdateManager.Init calls back, and it gets the
        // previous version from the database step.
        RegisterUpdateManager(() =>
        {
            RegisterViewManager();
        });
    }

    void RegisterUpdateManager(Action callback)
    {
        SC.RegisterSingleton<UpdateManager>(UpdateManager);
        UpdateManager.Init(_firstLaunch, callback);
    }

    void RegisterViewManager()
    {
        SC.RegisterSingleton<ViewManager>(ViewManager);
        ViewManager.ShowSpawnPoolParentViews();
        ViewManager.Init(_previousVersion);
    }

    public void OnApplicationQuit()
    {
        // The purchase service is fetched with TryResolve and skipped when absent.
        // NotificationService and UpdateManager use Resolve, so quitting assumes startup got far
        // enough to register both.
        if (_IAPService == null)
        {
            SC.TryResolve<IAPService>(out _IAPService);
        }
        if (_IAPService != null)
        {
            _IAPService.ClearAllDelegate();
        }

        SC.Resolve<NotificationService>().ScheduleLocalNotification();
        SC.Resolve<UpdateManager>().QuitGame();

        Database.Disconnect();
    }

    public void ResetGame()
    {
        // A zero time scale halts time-scaled updates and tweens during teardown. It is set back
        // to 1 before the reload because Time.timeScale carries across scene loads.
        Time.timeScale = 0f;

        if (_IAPService == null)
        {
            SC.TryResolve<IAPService>(out _IAPService);
        }
        if (_IAPService != null)
        {
            _IAPService.ClearAllDelegate();
        }

        SC.Resolve<UpdateManager>().QuitGame();

        Database.Disconnect();

        Database.GetFilePath("user.gamedata", true);

        // Every active GameObject is destroyed, this one included. Destroy takes effect at the end
        // of the frame, so the method still reaches the scene load.
        var objs = FindObjectsOfType(typeof(GameObject));
        foreach (GameObject obj in objs)
        {
            // GetComponent returns one MonoBehaviour per object, so only its coroutines stop here.
            // The rest end when the object is destroyed.
            MonoBehaviour mono = obj.GetComponent<MonoBehaviour>();
            if (mono != null)
            {
                mono.StopAllCoroutines();
            }

            Destroy(obj);
        }
        // Clear(true) kills all tweens and resets DOTween to its defaults, so the reloaded scene
        // starts with no leftover tweens.
        DG.Tweening.DOTween.Clear(true);

        Time.timeScale = 1f;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
    }
}
#pragma warning restore 0618
