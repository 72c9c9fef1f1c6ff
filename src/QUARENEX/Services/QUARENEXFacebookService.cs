/*
 * Wraps an IFacebookService for login, sharing, invites, purchase logging and a save of game
 * progress, and keeps a "had logged in" flag in PlayerPrefs so Init can log the player in again.
 * Calls report false or do nothing when Init has supplied no service, except AcceptedInviteCount
 * and ResetInvite. SaveData serializes coin, gem, diner level, app version and a CloudService
 * bundle into FBSaveDataInfo JSON, and GetData reads it back. UserService, CloudService and
 * AppsFlyerService come from SC.TryResolve and may be null.
 */
using UnityEngine;
using Melsatra;
using Melsatra.SocialPlatformService;
using System.Collections.Generic;
using System;
using Facebook.MiniJSON;
using Melsatra.iCloudService;
using Melsatra.MailService;

namespace QUARENEX.Services
{
    public class QUARENEXFacebookService
    {
        private UserService _UserService;
        /// <summary>
        /// While the field is null, the lookup is repeated on every access, so a service registered
        /// later is still found.
        /// </summary>
        protected UserService UserService { get { if (_UserService == null) { SC.TryResolve<UserService>(out _UserService); } return _UserService; } }

        private CloudService _CloudService;
        protected CloudService CloudService { get { if (_CloudService == null) { SC.TryResolve<CloudService>(out _CloudService); } return _CloudService; } }

        private AppsFlyerService _AppsFlyerService;
        protected AppsFlyerService AppsFlyerService { get { if (_AppsFlyerService == null) { SC.TryResolve<AppsFlyerService>(out _AppsFlyerService); } return _AppsFlyerService; } }

        private IFacebookService _facebookService;

        private const string FBHadLoginedKey = "FBHadLogined";
        private const string HasSaveToRestoreKey = "HasSaveToRestoreKey";

        public void Init(IFacebookService facebookService, Action<bool> cb)
        {
            _facebookService = facebookService;

            // After a successful init, a player who logged in before is logged in again; the
            // callback gets the init result, not the login result.
            _facebookService.Init("quarenex", new Action<bool>((successInit) =>
            {
                if (successInit && IsFBHadLogined)
                {
                    Login(new Action<bool>((loginSuccess) =>
                    {
                        if (cb != null)
                            cb(successInit);
                    }));
                }
                else
                {
                    if (cb != null)
                        cb(successInit);
                }
            }));
        }

        /// <summary>
        /// Stored as 1 or 0 under FBHadLoginedKey, and any positive stored value reads as true.
        /// </summary>
        public bool IsFBHadLogined
        {
            get
            {
                return PlayerPrefs.GetInt(FBHadLoginedKey, 0) > 0;
            }

            set
            {
                PlayerPrefs.SetInt(FBHadLoginedKey, value ? 1 : 0);
            }
        }

        private void SetHadLogined(bool login)
        {
            PlayerPrefs.SetInt(FBHadLoginedKey, login ? 1 : 0);
        }

        public bool HasSaveToRestore
        {
            get
            {
                return PlayerPrefs.GetInt(HasSaveToRestoreKey, 0) > 0;
            }
            set
            {
                PlayerPrefs.SetInt(HasSaveToRestoreKey, value ? 1 : 0);
            }
        }

        public void Login(Action<bool> cb)
        {
            if (_facebookService != null)
            {
                _facebookService.Login(new Action<bool>((success) =>
                {
                    if (success)
                    {
                        if (this.AppsFlyerService != null)
                        {
                            AppsFlyerService.TrackEvent("facebook_login", new Dictionary<string, string>());
                        }
                    }

                    // A failed login clears the flag, so the next Init does not try to log in
                    // again.
                    IsFBHadLogined = success;

                    if (cb != null)
                        cb(success);
                }));
            }
            else
            {
                if (cb != null)
                    cb(false);
            }
        }

        public void SharePost(string link, Action<bool> cb)
        {
            if (_facebookService != null)
                _facebookService.SharePost(link, cb);
            else
            {
                if (cb != null)
                    cb(false);
            }
        }

        public void InviteFriend(string title, string message, Action<bool> cb)
        {
            if (_facebookService != null)
                _facebookService.InviteFriend(title, message, cb);
            else
            {
                if (cb != null)
                    cb(false);
            }
        }

        public void Logout(Action<bool> cb)
        {
            if (_facebookService != null)
            {
                _facebookService.Logout(new Action<bool>((logouted) =>
                {
                    // The flag is cleared whatever the logout result is.
                    IsFBHadLogined = false;

                    if (cb != null)
                        cb(logouted);
                }));
            }
            else
            {
                if (cb != null)
                    cb(false);
            }
        }

        public void LogPurchase(float amount, Dictionary<string, object> param)
        {
            if (_facebookService != null)
            {
                _facebookService.LogPurchase(amount, param);
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                return _facebookService != null ? _facebookService.IsLoggedIn : false;
            }
        }

        /// <summary>
        /// Runs only when logged in, a UserService exists and HasSaveToRestore is false; otherwise
        /// the callback gets false. Pending work and the database are committed first, so the file
        /// copied into the bundle holds the current progress.
        /// </summary>
        public void SaveData(Action<bool> cb)
        {
            if (UserService != null && IsLoggedIn && !HasSaveToRestore)
            {
                UserService.CommitUnitOfWork();
                UserService.CommitDatabase();
                PlayerPrefs.Save();

                FBSaveDataInfo cacheDataInfo = new FBSaveDataInfo();
                cacheDataInfo.Coin = UserService.UserData.UserCoin;
                cacheDataInfo.Gem = UserService.UserData.UserGem;
                cacheDataInfo.DinerLevel = UserService.UserData.DinerLevel;
                cacheDataInfo.Version = ProjectApplicationDetails.CurrentDetails.ApplicationVersion;

                // The shared database connection is closed while its file is read into the bundle,
                // then reopened, and MailService is pointed at the reopened connection.
                var database = GameObject.Find("ProjectRoot").GetComponent<ProjectRoot>().Database;

                database.Disconnect();
                UserService.ResetConnection();
                // Passing false carries over the last local save date instead of stamping the
                // current time.
                cacheDataInfo.Data = CloudService.GetCloudData(false);
                database.Connect();
                MailService.Instance.SetSQLiteConnection(database.Connection);

                _facebookService.FBSave(cacheDataInfo.GetDataString(), new Action<bool, long>((success, updatedTime) =>
                {
                    if (cb != null)
                        cb(success);
                }));
            }
            else
            {
                if (cb != null)
                    cb(false);
            }
        }

        /// <summary>
        /// On success the info is null when the server sent no parameters, so callers must handle a
        /// successful result that carries no data.
        /// </summary>
        public void GetData(Action<bool, FBSaveDataInfo> cb)
        {
            if (IsLoggedIn)
            {
                _facebookService.FBGetSave(new Action<bool, long, Dictionary<string, object>>((success, updatedTime, param) =>
                {
                    if (success)
                    {
                        FBSaveDataInfo dataInfo = null;
                        if (param != null)
                        {
                            dataInfo = new FBSaveDataInfo();
                            dataInfo.ImportData(param);
                            dataInfo.LastServerUpdatedTime = updatedTime;
                        }

                        if (cb != null)
                            cb(success, dataInfo);
                    }
                    else
                    {
                        if (cb != null)
                            cb(false, null);
                    }
                }));
            }
            else
            {
                if (cb != null)
                    cb(false, null);
            }
        }

        public int AcceptedInviteCount
        {
            get
            {
                return _facebookService.AcceptedInviteCount;
            }
        }

        public void CheckInviteSuccess(Action cb = null)
        {
            if (IsLoggedIn)
            {
                _facebookService.CheckInviteSuccess(cb);
            }
            else
            {
                if (cb != null)
                    cb();
            }
        }

        public void ResetInvite()
        {
            _facebookService.ResetInviteData();
        }

        /// <summary>
        /// Returns an empty string when not logged in.
        /// </summary>
        public string GetFbId()
        {
            if (IsLoggedIn)
            {
                return _facebookService.GetFBId();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Progress snapshot for FBSave: GetDataString writes the fields as JSON under fixed keys, and
    /// ImportData reads them back using the same keys.
    /// </summary>
    public class FBSaveDataInfo
    {
        public int Coin;
        public int Gem;
        public int DinerLevel;
        public string Version;
        public iCloudStoreData Data;
        public long LastServerUpdatedTime;

        private const string CoinKey = "coin";
        private const string GemKey = "gem";
        private const string DinerLevelKey = "diner_level";
        private const string VersionKey = "version";
        private const string DataKey = "data";

        public string GetDataString()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param[CoinKey] = Coin;
            param[GemKey] = Gem;
            param[DinerLevelKey] = DinerLevel;
            param[VersionKey] = Version;
            // Data must be set before this call, because its cloud string is embedded under
            // "data".
            param[DataKey] = Data.GetiCloudData();

            return Json.Serialize(param);
        }

        /// <summary>
        /// Each number must arrive boxed as Int64 and is then narrowed to int, so a value boxed as
        /// another type throws InvalidCastException. Keys missing from param leave their fields
        /// unchanged.
        /// </summary>
        public void ImportData(Dictionary<string, object> param)
        {
            if (param.ContainsKey(CoinKey))
            {
                Int64 paramCoin = (Int64)param[CoinKey];
                Coin = (int)paramCoin;
            }

            if (param.ContainsKey(GemKey))
            {
                Int64 paramGem = (Int64)param[GemKey];
                Gem = (int)paramGem;
            }

            if (param.ContainsKey(DinerLevelKey))
            {
                Int64 paramDinerLevel = (Int64)param[DinerLevelKey];
                DinerLevel = (int)paramDinerLevel;
            }

            if (param.ContainsKey(VersionKey))
            {
                Version = (string)param[VersionKey];
            }

            if (param.ContainsKey(DataKey))
            {
                // The string is decoded into a new bundle, which replaces any earlier one.
                Data = new iCloudStoreData();
                Data.EncodeFromiCloudString((string)param[DataKey]);
            }
        }
    }

}
