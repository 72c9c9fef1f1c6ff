/*
 * Shows server mails and user refunds as a list of pooled element views, lets the player collect
 * each one, and grants what it carries. Init fetches the mail list asynchronously; its callback
 * builds refund elements first, then mail elements, into ElementGrid and records them in _list.
 * Collecting a mail asks the mail service to remove it and grants the first reward from the
 * returned info, while collecting a refund is applied locally. Collected elements, and all listed
 * elements on Close, are parked in _cacheQueue under CacheElementObject, and GetCacheElement
 * reuses them before instantiating the prefab again. Each change to _list is followed by
 * UpdateMailCount, which keeps the counter, the no-mail text and the user's has-mail flag in step.
 */
namespace QUARENEX.Views
{
    using QUARENEX.Business;
    using QUARENEX.Services;
    using Melsatra;
    using Melsatra.MailService;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class ServerMailPanelView : BasePanelView
    {
        #region Properties

        private ServerMailService _ServerMailService;
        /// <summary>
        /// Resolved through SC.Resolve on the first read and kept in the backing field, so later
        /// reads reuse that instance.
        /// </summary>
        public ServerMailService ServerMailService
        {
            get
            {
                if (_ServerMailService == null)
                {
                    _ServerMailService = SC.Resolve<ServerMailService>();
                }
                return _ServerMailService;
            }
        }

        #endregion Properties

        #region Variables

        public Text MailCountText;
        public Text NoMailText;
        public LayoutGroup ElementGrid;
        public GameObject ElementPrefab;
        public RectTransform CacheElementObject;

        #endregion Variables

        #region Constants

        /// <summary>
        /// Used only as the denominator of the counter text, e.g. "12 / 30".
        /// </summary>
        public const int MAX_MAIL_COUNT = 30;

        #endregion Constants

        #region Private Variables

        /// <summary>
        /// Element views currently shown in the grid, in the order they were added, with refunds
        /// before mails. Close and RefreshLanguage iterate it, and collected views are cached
        /// before they are removed from it.
        /// </summary>
        private List<ServerMailElementView> _list = new List<ServerMailElementView>();
        /// <summary>
        /// Pool of hidden element views parked under CacheElementObject; GetCacheElement takes from
        /// here before instantiating ElementPrefab.
        /// </summary>
        private Queue<ServerMailElementView> _cacheQueue = new Queue<ServerMailElementView>();

        #endregion Private Variables

        #region Unity Methods

        #endregion Unity Methods

        #region Public Methods

        public void Init()
        {
            // The loading text stays up until the mail-list callback hides it.
            ViewManager.ShowLoadingText(true);
            ServerMailService.GetMailList(delegate (List<MailInfo> mailInfoList)
            {
                //user refund
                List<UserRefund> userRefundList = UserService.GetUserRefundList();
                // Refunds are added before mails; SetParent appends each view as the last child,
                // so refunds sit above mails in the layout.
                for (int i = 0; i < userRefundList.Count; i++)
                {
                    ServerMailElementView view = GetCacheElement();
                    view.transform.SetParent(ElementGrid.transform);
                    // Position and scale are reset after reparenting because a pooled view keeps
                    // its previous local transform; the layout group then places it.
                    view.transform.localPosition = Vector3.zero;
                    view.transform.localScale = Vector3.one;
                    view.Init(userRefundList[i]);
                    _list.Add(view);
                }

                //server mail
                for(int i = 0; i < mailInfoList.Count; i++)
                {
                    ServerMailElementView view = GetCacheElement();
                    view.transform.SetParent(ElementGrid.transform);
                    view.transform.localPosition = Vector3.zero;
                    view.transform.localScale = Vector3.one;
                    // This MailInfo overload is what CollectMail later reads back through
                    // view.MailInfo.
                    view.Init(mailInfoList[i]);
                    _list.Add(view);
                }
                // The count is refreshed once after both loops. RefreshLanguage then runs again so
                // the elements just added get text in the current language.
                UpdateMailCount();
                ViewManager.ShowLoadingText(false);
                RefreshLanguage();
            }, false);

            // Runs at once, before the callback. It resets the vertical anchored position of the
            // first child VerticalLayoutGroup to 0, so a reopened panel does not keep its earlier
            // offset.
            RectTransform rectTransform = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
            // This first RefreshLanguage covers the panel while _list may still be empty.
            RefreshLanguage();
        }

        private void UpdateMailCount()
        {
            // For example, 2 refunds and 3 mails give "5 / 30", hide NoMailText and pass true to
            // UpdateHasServerMail.
            MailCountText.text = string.Format("{0} / {1}", _list.Count, MAX_MAIL_COUNT);
            UserService.UpdateHasServerMail(_list.Count > 0, false);
            NoMailText.gameObject.SetActive(_list.Count == 0);
        }

        /// <summary>
        /// Parks a view under CacheElementObject and queues it for reuse; callers remove it from
        /// _list themselves.
        /// </summary>
        private void CacheElement(ServerMailElementView view)
        {
            view.transform.SetParent(CacheElementObject.transform);
            view.transform.localPosition = Vector3.zero;
            _cacheQueue.Enqueue(view);
        }

        private ServerMailElementView GetCacheElement()
        {
            if (_cacheQueue.Count > 0)
            {
                ServerMailElementView serverMailElementView = _cacheQueue.Dequeue();
                // Detached from the cache holder so the caller's SetParent can move it into the
                // grid.
                serverMailElementView.transform.SetParent(null);
                return serverMailElementView;
            }
            else
            {
                // The pool is empty, so a fresh instance is made from ElementPrefab and its
                // ServerMailElementView component is returned.
                GameObject gameObject = Instantiate(ElementPrefab);
                gameObject.transform.localScale = Vector3.one;
                ServerMailElementView view = gameObject.GetComponent<ServerMailElementView>();
                return view;
            }
        }

        /// <summary>
        /// Asks the mail service to remove the mail by id and does all local work in the callback.
        /// A null MailInfo leaves the element listed and only hides the loading text.
        /// </summary>
        public void CollectMail(ServerMailElementView view)
        {
            ViewManager.ShowLoadingText(true);
            MailService.Instance.RemoveMail(view.MailInfo.MailId, delegate (MailInfo mailInfo)
            {
                if (mailInfo != null)
                {
                    MailRewardInfo mailRewardInfo = null;
                    // Only RewardList[0] is granted. A mail with an empty reward list is still
                    // removed and cached, with no reward.
                    if (mailInfo.RewardList.Count > 0)
                    {
                        mailRewardInfo = mailInfo.RewardList[0];
                        CollectMailReward(mailRewardInfo);
                    }
                    // Cache, remove, then update, so the counter reflects the removal.
                    CacheElement(view);
                    _list.Remove(view);
                    UpdateMailCount();
                }
                else
                {
                    Debug.Log("mail info is null maybe server problem");
                }
                ViewManager.ShowLoadingText(false);
            });
        }

        /// <summary>
        /// Maps RewardType to a user-service call. RewardValue is cast to int and used as an amount
        /// for currencies and buffs, and as an id for the customization and tool lookups. Unknown
        /// types match no case and grant nothing.
        /// </summary>
        private void CollectMailReward(MailRewardInfo mailRewardInfo)
        {
            if (mailRewardInfo == null)
                return;

            switch (mailRewardInfo.RewardType)
            {
                case "coin":
                    UserService.EarnCoin((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init("Coin", (int)mailRewardInfo.RewardValue);
                    break;
                case "cash":
                    UserService.EarnCash((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init("Cash", (int)mailRewardInfo.RewardValue);
                    break;
                case "gem":
                    UserService.EarnGem((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init("Gem", (int)mailRewardInfo.RewardValue);
                    break;
                case "magic_powder":
                    UserService.EarnMagicPowder((int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init("MagicPowder", (int)mailRewardInfo.RewardValue);
                    break;
                // Unlocks and assigns the looked-up customization; if the id resolves to null,
                // nothing is granted or shown.
                case "customization":
                    UserCustomization userCustomization = UserService.GetUserCustomization((int)mailRewardInfo.RewardValue);
                    if (userCustomization != null)
                    {
                        UserService.UnlockUserCustomization(userCustomization, true);
                        UserService.AssignUserCustomization(userCustomization);
                        ViewManager.EarnPanelView.Show(true);
                        ViewManager.EarnPanelView.Init(userCustomization.Customization);
                    }
                    break;
                // Tools are unlocked without opening the earn panel.
                case "tool":
                    UserTool userTool = UserService.GetUserTool((int)mailRewardInfo.RewardValue);
                    if (userTool != null)
                    {
                        UserService.UnlockUserTool(userTool, true);
                    }
                    break;
                // buff_1 to buff_3 pass their index and the value to UpdateBuff, then show the
                // resulting buff from GetBuff.
                case "buff_1":
                    UserService.UpdateBuff(1, (int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(UserService.GetBuff(1), (int)mailRewardInfo.RewardValue);
                    break;
                case "buff_2":
                    UserService.UpdateBuff(2, (int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(UserService.GetBuff(2), (int)mailRewardInfo.RewardValue);
                    break;
                case "buff_3":
                    UserService.UpdateBuff(3, (int)mailRewardInfo.RewardValue);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(UserService.GetBuff(3), (int)mailRewardInfo.RewardValue);
                    break;
            }
        }

        /// <summary>
        /// Handled locally, with no server call and no loading text. Tool and Customization refunds
        /// show the earn panel with the referenced item's unlock currency type and amount, and any
        /// other RefundType skips the panel. The refund is applied and the element recycled in
        /// every case.
        /// </summary>
        public void CollectUserRefund(ServerMailElementView view)
        {
            switch (view.UserRefund.RefundType)
            {
                case "Tool":
                    Tool tool = UserService.GetTool(view.UserRefund.RefundReferenceId);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(tool.UnlockType, tool.UnlockRequireAmount);
                    break;
                case "Customization":
                    Customization customization = UserService.GetCustomization(view.UserRefund.RefundReferenceId);
                    ViewManager.EarnPanelView.Show(true);
                    ViewManager.EarnPanelView.Init(customization.UnlockType, customization.UnlockCurrencyAmount);
                    break;
            }
            UserService.ApplyUserRefund(view.UserRefund);
            CacheElement(view);
            _list.Remove(view);
            UpdateMailCount();
        }

        /// <summary>
        /// Every listed view goes back to the pool before the list is cleared, so the next Init
        /// starts from an empty grid and reuses those views.
        /// </summary>
        public override void Close()
        {
            for(int i = 0; i < _list.Count; i++)
            {
                CacheElement(_list[i]);
            }
            _list.Clear();
            base.Close();
        }

        public override void RefreshLanguage()
        {
            // Elements are refreshed first, then the panel's own text through the base call.
            foreach(ServerMailElementView serverMailElementView in _list)
            {
                serverMailElementView.RefreshLanguage();
            }
            base.RefreshLanguage();
        }
        #endregion Public Methods

    }
}
