/*
 * Holds one player's live profile state as a single bindable object: currency balances, diner and
 * inventory levels, countdown values, event ids and notification flags. Most properties with a
 * backing field store the new value only when it differs from the stored one, and then call
 * PropertyChangedExtensions.RaisePropertyChanged with this object, a property-name string and the
 * current PropertyChanged delegate. EventPackEventId skips that check and raises on every
 * assignment. Auto-properties and the NeedFacebookSave field raise nothing, so listeners bound to
 * them see no change. Linked level, NPC, reward and event objects sit beside their ids, and
 * nothing here keeps an id and its object in step.
 */
using System.ComponentModel;
using System;

namespace QUARENEX.Business
{
    public class UserData : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties below, written only through their setters.
        /// The constructor sets none of them, so each starts at its type's default of 0, false or
        /// null.
        /// </summary>
        private int _UserCoin;
        private int _UserGem;
        private int _UserCash;
        private int _UserMagicPowder;
        private int _ShopBuyRefreshRemainTime;
        private int _DinerLevel;
        private int _InventoryLevel;
        private int _ShinyRemainCount;
        private int _NpcAppearRemainTime;
        private int _CurrentNpcId;
        private int _CurrentTriggerEventId;
        private int _VideoEventRecoverTime;
        private int _VideoRetryRecoverTime;
        private int _UserEventPoint;
        private int _CurrentEventRewardLevel;
        private int _EventPackEventId;
        private int _EventPackRemainTime;
        private int _PassiveGemRemainTime;
        private bool _ShowShopRefreshed;
        /// <summary>
        /// Holds a reference, so it starts null and CurrentNpc returns null until an NPC is
        /// assigned.
        /// </summary>
        private Npc _CurrentNpc;
        private bool _HasAchievementReward;
        private bool _HasServerMail;
        private bool _HasUserRefund;
        private bool _HasFBReward;
        private int _PassiveGem;
        private int _WhatsNewEventId;
        private int _ServerEventId;
        /// <summary>
        /// The only long among these backing fields; the other remain-time values here are int.
        /// </summary>
        private long _EventRemainTime;
        private bool _HasCompletedEventQuest;

        /// <summary>
        /// Does no work, so a fresh instance holds zero balances, false flags and null references
        /// until each property is assigned.
        /// </summary>
        public UserData()
        {
        }
        
        /// <summary>
        /// A field-like event, null until a handler subscribes. Each setter passes its current
        /// delegate to the shared helper rather than invoking it directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PK
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// Name and Gender are auto-properties, so changing them notifies no listener.
        /// </summary>
        public string Name { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Change-guarded: assigning 120 over a stored 120 skips the notification, while 120 over
        /// 100 stores the value and raises "UserCoin". The other guarded int properties below
        /// follow this same pattern.
        /// </summary>
        public int UserCoin
        {
            get { return _UserCoin; }
            set
            {
                if (_UserCoin != value)
                {
                    _UserCoin = value;
                    // The property name is passed as a literal string. If the property is renamed
                    // without changing this string, listeners that key on the old name keep
                    // matching the old name.
                    PropertyChangedExtensions.RaisePropertyChanged(this, "UserCoin", PropertyChanged);
                }
            }
        }
        public int UserGem
        {
            get { return _UserGem; }
            set
            {
                if (_UserGem != value)
                {
                    _UserGem = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "UserGem", PropertyChanged);
                }
            }
        }
        public int UserCash
        {
            get { return _UserCash; }
            set
            {
                if (_UserCash != value)
                {
                    _UserCash = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "UserCash", PropertyChanged);
                }
            }
        }
        public int UserMagicPowder
        {
            get { return _UserMagicPowder; }
            set
            {
                if (_UserMagicPowder != value)
                {
                    _UserMagicPowder = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "UserMagicPowder", PropertyChanged);
                }
            }
        }
        public int ShopBuyRefreshRemainTime
        {
            get { return _ShopBuyRefreshRemainTime; }
            set
            {
                if (_ShopBuyRefreshRemainTime != value)
                {
                    _ShopBuyRefreshRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShopBuyRefreshRemainTime", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Only the int level is stored here. CurrentDinerLevel and NextDinerLevel further down are
        /// not derived from it, so changing DinerLevel leaves them as last assigned.
        /// </summary>
        public int DinerLevel
        {
            get { return _DinerLevel; }
            set
            {
                if (_DinerLevel != value)
                {
                    _DinerLevel = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "DinerLevel", PropertyChanged);
                }
            }
        }
        public int InventoryLevel
        {
            get { return _InventoryLevel; }
            set
            {
                if (_InventoryLevel != value)
                {
                    _InventoryLevel = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "InventoryLevel", PropertyChanged);
                }
            }
        }
        public int NextShinyRemainCount
        {
            get { return _ShinyRemainCount; }
            set
            {
                if (_ShinyRemainCount != value)
                {
                    _ShinyRemainCount = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShinyRemainCount", PropertyChanged);
                }
            }
        }
        public int NpcAppearRemainTime
        {
            get { return _NpcAppearRemainTime; }
            set
            {
                if (_NpcAppearRemainTime != value)
                {
                    _NpcAppearRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "NpcAppearRemainTime", PropertyChanged);
                }
            }
        }
        public int CurrentNpcId
        {
            get { return _CurrentNpcId; }
            set
            {
                if (_CurrentNpcId != value)
                {
                    _CurrentNpcId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "CurrentNpcId", PropertyChanged);
                }
            }
        }
        public int CurrentTriggerEventId
        {
            get { return _CurrentTriggerEventId; }
            set
            {
                if (_CurrentTriggerEventId != value)
                {
                    _CurrentTriggerEventId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "CurrentTriggerEventId", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Auto-property with no backing field, so setting it raises no notification.
        /// </summary>
        public bool ChefChallengeBubbleShown { get; set; }
        public int VideoEventRecoverTime
        {
            get { return _VideoEventRecoverTime; }
            set
            {
                if (_VideoEventRecoverTime != value)
                {
                    _VideoEventRecoverTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "VideoEventRecoverTime", PropertyChanged);
                }
            }
        }
        public int VideoRetryRecoverTime
        {
            get { return _VideoRetryRecoverTime; }
            set
            {
                if (_VideoRetryRecoverTime != value)
                {
                    _VideoRetryRecoverTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "VideoRetryRecoverTime", PropertyChanged);
                }
            }
        }
        public int UserEventPoint
        {
            get { return _UserEventPoint; }
            set
            {
                if (_UserEventPoint != value)
                {
                    _UserEventPoint = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "UserEventPoint", PropertyChanged);
                }
            }
        }
        public int CurrentEventRewardLevel
        {
            get { return _CurrentEventRewardLevel; }
            set
            {
                if (_CurrentEventRewardLevel != value)
                {
                    _CurrentEventRewardLevel = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "CurrentEventRewardLevel", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Unlike its neighbours, this setter has no equality check, so assigning the same id again
        /// still stores it and raises "EventPackEventId".
        /// </summary>
        public int EventPackEventId
        {
            get { return _EventPackEventId; }
            set
            {
                _EventPackEventId = value;
                PropertyChangedExtensions.RaisePropertyChanged(this, "EventPackEventId", PropertyChanged);
            }
        }
        public int EventPackRemainTime
        {
            get { return _EventPackRemainTime; }
            set
            {
                if (_EventPackRemainTime != value)
                {
                    _EventPackRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "EventPackRemainTime", PropertyChanged);
                }
            }
        }
        public int PassiveGemRemainTime { 
            get { return _PassiveGemRemainTime; }
            set {
                if (_PassiveGemRemainTime != value) {
                    _PassiveGemRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "PassiveGemRemainTime", PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Inited, LaunchTime, LaunchVersion, GameTime, SignOutTime and ShowDinerLevelUp are
        /// auto-properties. Writing them notifies nothing, and the DateTime values start at
        /// DateTime.MinValue.
        /// </summary>
        public bool Inited { get; set; }
        public DateTime LaunchTime { get; set; }
        public string LaunchVersion { get; set; }
        public float GameTime { get; set; }
        public DateTime SignOutTime { get; set; }
        public bool ShowDinerLevelUp { get; set; }
        /// <summary>
        /// Guarded bool: only a real transition from false to true or from true to false raises
        /// "ShowShopRefreshed".
        /// </summary>
        public bool ShowShopRefreshed
        {
            get { return _ShowShopRefreshed; }
            set
            {
                if (_ShowShopRefreshed != value)
                {
                    _ShowShopRefreshed = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ShowShopRefreshed", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// These level objects are plain references that start null. Nothing here resolves them
        /// from DinerLevel or InventoryLevel, so callers assign them separately.
        /// </summary>
        public DinerLevel CurrentDinerLevel { get; set; }
        public DinerLevel NextDinerLevel { get; set; }
        public InventoryLevel CurrentInventoryLevel { get; set; }
        public InventoryLevel NextInventoryLevel { get; set; }
        /// <summary>
        /// Not tied to CurrentEventRewardLevel here; raising the reward level leaves this reference
        /// unchanged.
        /// </summary>
        public EventReward NextEventReward { get; set; }
        /// <summary>
        /// The guard compares with !=, so assigning the instance already held raises nothing, while
        /// assigning null over an NPC raises "CurrentNpc". CurrentNpcId is set separately and is
        /// not read or updated by this setter.
        /// </summary>
        public Npc CurrentNpc
        {
            get { return _CurrentNpc; }
            set
            {
                if (_CurrentNpc != value)
                {
                    _CurrentNpc = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "CurrentNpc", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// For npc appear
        /// </summary>
        public float LastUpdateTime { get; set; }


        /// <summary>
        /// HasAchievementReward and the flags after it notify only on a real transition, so setting
        /// true while already true raises nothing.
        /// </summary>
        public bool HasAchievementReward {
            get { return _HasAchievementReward; }
            set {
                if (_HasAchievementReward != value) {
                    _HasAchievementReward = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "HasAchievementReward", PropertyChanged);
                }
            }
        }
        public bool HasServerMail {
            get { return _HasServerMail; }
            set {
                if (_HasServerMail != value) {
                    _HasServerMail = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "HasServerMail", PropertyChanged);
                }
            }
        }
        public bool HasUserRefund {
            get { return _HasUserRefund; }
            set {
                if (_HasUserRefund != value) {
                    _HasUserRefund = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "HasUserRefund", PropertyChanged);
                }
            }
        }
        public bool HasFBReward {
            get { return _HasFBReward; }
            set {
                if (_HasFBReward != value) {
                    _HasFBReward = value;

                    PropertyChangedExtensions.RaisePropertyChanged(this, "HasFBReward", PropertyChanged);
                }
            }
        }

        public int PassiveGem {
            get { return _PassiveGem; }
            set {
                if (_PassiveGem != value) {
                    _PassiveGem = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "PassiveGem", PropertyChanged);
                }
            }
        }

        public int WhatsNewEventId {
            get { return _WhatsNewEventId; }
            set {
                if (_WhatsNewEventId != value) {
                    _WhatsNewEventId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "WhatsNewEventId", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// ServerEventId and the ServerEvent object below are independent. Changing the id leaves
        /// ServerEvent as last assigned, and ServerEvent itself raises nothing.
        /// </summary>
        public int ServerEventId {
            get { return _ServerEventId; }
            set {
                if (_ServerEventId != value) {
                    _ServerEventId = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "ServerEventId", PropertyChanged);
                }
            }
        }
        public ServerEvent ServerEvent { get; set; }
        /// <summary>
        /// A long countdown with the same guard as the int ones: 500 over 500 is silent, while 499
        /// over 500 stores the value and notifies.
        /// </summary>
        public long EventRemainTime {
            get { return _EventRemainTime; }
            set {
                if (_EventRemainTime != value) {
                    _EventRemainTime = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "EventRemainTime", PropertyChanged);
                }
            }
        }
        public bool HasCompletedEventQuest {
            get { return _HasCompletedEventQuest; }
            set {
                if (_HasCompletedEventQuest != value) {
                    _HasCompletedEventQuest = value;
                    PropertyChangedExtensions.RaisePropertyChanged(this, "HasCompletedEventQuest", PropertyChanged);
                }
            }
        }
        /// <summary>
        /// A public field rather than a property, so writing it never raises PropertyChanged and no
        /// binding sees its changes.
        /// </summary>
        public bool NeedFacebookSave;
    }
}
