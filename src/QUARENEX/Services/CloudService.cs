/*
 * Packs the local database file "user.gamedata" and selected PlayerPrefs values into an
 * iCloudStoreData bundle, uploads it through iCloudService, and writes a downloaded bundle back to
 * disk and PlayerPrefs. CloudSave and GetCloudData build the same bundle, but only CloudSave
 * uploads it. UploadDatabaseToCloud initializes the cloud client again before each upload, while
 * GetDatabaseFromCloud relies on a client that Init or an upload has already created. The key
 * names used for packing must match those read in RestoreDatabaseFromCloud for a value to
 * round-trip.
 */
using UnityEngine;
using System;
using Melsatra;
using Melsatra.iCloudService;
using Melsatra.Data;
using System.IO;
using Melsatra.MailService;
using SQLite;

namespace QUARENEX.Services
{
    public class CloudService
    {
        private UserService _UserService;

        /// <summary>
        /// Resolved from SC on first access and cached in the field.
        /// </summary>
        public UserService UserService { get { if (_UserService == null) { _UserService = SC.Resolve<UserService>(); } return _UserService; } }

        protected ProjectSQLiteDatabaseService DatabaseService { get { if (_DatabaseService == null) { _DatabaseService = SC.Resolve<ProjectSQLiteDatabaseService>(); } return _DatabaseService; } }

        private ProjectSQLiteDatabaseService _DatabaseService;

        private iCloudService _cloudService;

        /// <summary>
        /// Creates a new client on every call, replacing any earlier one, and passes the init
        /// result unchanged to the optional callback.
        /// </summary>
        public void Init(Action<bool> callback = null)
        {
            _cloudService = new iCloudService();
            _cloudService.Init(new Action<bool>((inited) =>
            {
                if (inited)
                {
                    if (callback != null)
                        callback(true);
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }));
        }

        /// <summary>
        /// Reuses an existing client but still runs its Init again; if init fails, the callback
        /// gets false and nothing is uploaded.
        /// </summary>
        public void UploadDatabaseToCloud(Action<bool> callback = null)
        {
            if (_cloudService == null)
            {
                _cloudService = new iCloudService();
            }
            _cloudService.Init(new Action<bool>((inited) =>
            {
                if (inited)
                {
                    CloudSave(true, callback);
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }));
        }

        /// <summary>
        /// Each preference is copied only when its key exists, so a later restore leaves keys that
        /// were missing here untouched. The bundle is returned at once, before the upload result
        /// arrives. With save false, no save date is attached and the local date is not changed.
        /// </summary>
        public iCloudStoreData CloudSave(bool save = true, Action<bool> callback = null)
        {
            string filePath = CommonUIFunction.GetFilePath("user.gamedata");
            iCloudStoreData data = new iCloudStoreData();
            data.AddFileValue("cloud_db", filePath);
            if (PlayerPrefs.HasKey("quarenex_app_version"))
            {
                data.AddStringValue("quarenex_app_version", PlayerPrefs.GetString("quarenex_app_version"));
            }

            if (PlayerPrefs.HasKey("cheat_enabled"))
            {
                data.AddIntValue("cheat_enabled", PlayerPrefs.GetInt("cheat_enabled"));
            }

            if (PlayerPrefs.HasKey("language"))
            {
                data.AddStringValue("language", PlayerPrefs.GetString("language"));
            }

            if (PlayerPrefs.HasKey("fbAcceptedKey"))
            {
                data.AddStringValue("fbAcceptedKey", PlayerPrefs.GetString("fbAcceptedKey"));
            }

            if (PlayerPrefs.HasKey("fbRequestKey"))
            {
                data.AddStringValue("fbRequestKey", PlayerPrefs.GetString("fbRequestKey"));
            }

            // The same string goes into the bundle and into PlayerPrefs, so after a successful
            // upload the remote and local save dates match.
            string currentTimeString = DateTime.Now.ToString();
            if (save)
            {
                data.AddStringValue("last_cloud_save_date", currentTimeString);
            }
            _cloudService.AddDataToCloud(data, new Action<bool>((result) =>
            {
                if (save && result)
                {
                    // The local save date is written only for an upload that succeeded.
                    PlayerPrefs.SetString("last_cloud_save_date", currentTimeString);
                }
                if (callback != null)
                {
                    callback(result);
                }
            }));
            return data;
        }

        /// <summary>
        /// Requires _cloudService to be set by Init or UploadDatabaseToCloud beforehand.
        /// </summary>
        public void GetDatabaseFromCloud(Action<iCloudStoreData> callback)
        {
            _cloudService.GetFileFromCloud(callback);
        }

        /// <summary>
        /// Overwrites the file named by fileName with the bundle's "cloud_db" bytes, then copies
        /// back each preference the bundle carries, including the save date. Keys absent from the
        /// bundle keep their local values, and PlayerPrefs.Save persists the result.
        /// </summary>
        public void RestoreDatabaseFromCloud(iCloudStoreData data, string fileName)
        {
            string path = CommonUIFunction.GetFilePath(fileName);
            byte[] fileData = data.GetFileByKey("cloud_db");
            File.WriteAllBytes(path, fileData);
            if (data.HasAttKey("quarenex_app_version"))
            {
                PlayerPrefs.SetString("quarenex_app_version", data.GetStringByKey("quarenex_app_version"));
            }

            if (data.HasAttKey("cheat_enabled"))
            {
                PlayerPrefs.SetInt("cheat_enabled", data.GetIntByKey("cheat_enabled"));
            }



            if (data.HasAttKey("language"))
            {
                PlayerPrefs.SetString("language", data.GetStringByKey("language"));
            }

            if (data.HasAttKey("last_cloud_save_date"))
            {
                PlayerPrefs.SetString("last_cloud_save_date", data.GetStringByKey("last_cloud_save_date"));
            }

            if (data.HasAttKey("fbAcceptedKey"))
            {
                PlayerPrefs.SetString("fbAcceptedKey", data.GetStringByKey("fbAcceptedKey"));
            }

            if (data.HasAttKey("fbRequestKey"))
            {
                PlayerPrefs.SetString("fbRequestKey", data.GetStringByKey("fbRequestKey"));
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Builds the same bundle as CloudSave without uploading it. With iCloudSave true the save
        /// date is the current time; otherwise the locally stored save date is carried over if one
        /// exists, and none is added if it does not.
        /// </summary>
        public iCloudStoreData GetCloudData(bool iCloudSave = true)
        {
            string filePath = CommonUIFunction.GetFilePath("user.gamedata");
            iCloudStoreData data = new iCloudStoreData();
            data.AddFileValue("cloud_db", filePath);
            if (PlayerPrefs.HasKey("quarenex_app_version"))
            {
                data.AddStringValue("quarenex_app_version", PlayerPrefs.GetString("quarenex_app_version"));
            }

            if (PlayerPrefs.HasKey("cheat_enabled"))
            {
                data.AddIntValue("cheat_enabled", PlayerPrefs.GetInt("cheat_enabled"));
            }

            if (PlayerPrefs.HasKey("language"))
            {
                data.AddStringValue("language", PlayerPrefs.GetString("language"));
            }

            if (PlayerPrefs.HasKey("fbAcceptedKey"))
            {
                data.AddStringValue("fbAcceptedKey", PlayerPrefs.GetString("fbAcceptedKey"));
            }

            if (PlayerPrefs.HasKey("fbRequestKey"))
            {
                data.AddStringValue("fbRequestKey", PlayerPrefs.GetString("fbRequestKey"));
            }

            if (iCloudSave)
            {
                string currentTimeString = DateTime.Now.ToString();
                data.AddStringValue("last_cloud_save_date", currentTimeString);
            }
            else if (PlayerPrefs.HasKey("last_cloud_save_date"))
            {
                data.AddStringValue("last_cloud_save_date", PlayerPrefs.GetString("last_cloud_save_date"));
            }



            return data;
        }
    } 
}
