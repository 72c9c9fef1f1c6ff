/*
 * Defines the reward-type names that mails can carry, and forwards mail listing and removal to the
 * shared MailService instance. Init must receive the SQLite connection before any mail call, and
 * it passes the device's unique identifier to MailService.Init.
 */
using UnityEngine;
using Melsatra;
using Melsatra.MailService;
using System.Collections.Generic;
using System;
using SQLite;

namespace QUARENEX.Services
{
    /// <summary>
    /// Adds string keys for the kinds of reward a mail can carry to those of MailRewardType.
    /// </summary>
    public class QUARENEXMailRewardType : MailRewardType
    {
        public const string Coin = "coin";
        public const string Gem = "gem";
        public const string Cash = "cash";
        public const string MagicPowder = "magic_powder";
        public const string Customization = "customization";
        public const string Tool = "tool";
        public const string Buff1 = "buff_1";
        public const string Buff2 = "buff_2";
        public const string Buff3 = "buff_3";
    }


    public class ServerMailService
    {
        private UserService _UserService;
        public UserService UserService { get { if (_UserService == null) { _UserService = SC.Resolve<UserService>(); } return _UserService; } }

        public void Init(SQLiteConnection connection)
        {
            MailService.Instance.Init(connection, SystemInfo.deviceUniqueIdentifier, "quarenex", null);
        }

        public void GetMailList(Action<List<MailInfo>> callback, bool forceUpdate = false)
        {
            MailService.Instance.GetMailList(callback, forceUpdate);
        }

        public void RemoveMail(int mailId, Action<MailInfo> callback)
        {
            MailService.Instance.RemoveMail(mailId, callback);
        }
    }
}
