/*
 * String keys for tracked game events, grouped by feature. Keys containing {0} or {1} are
 * composite format strings and must go through string.Format before use. The rest are used as they
 * stand.
 */
namespace QUARENEX.Services
{
    public class StatsType
    {
        /// <summary>
        /// The four account-creation steps carry a zero-padded step number, so the keys sort by
        /// that number.
        /// </summary>
        public const string CreatePlayer1 = "create_001_choosegender";
        public const string CreatePlayer2 = "create_002_next";
        public const string CreatePlayer3 = "create_003_confirmname";
        public const string CreatePlayer4 = "create_004_go";

        /// <summary>
        /// Two placeholders: string.Format(Tutorial, 3, 2) gives "tutorial_3_2". The step-count key
        /// beside it takes no arguments.
        /// </summary>
        public const string Tutorial = "tutorial_{0}_{1}";
        public const string TutorialShopGachaStepCount = "tutorial_shopgachastepcount";

        /// <summary>
        /// Fixed keys for the storage upgrade prompt, one each for tapping, closing and upgrading.
        /// </summary>
        public const string UpgradeStorageTap = "upgradestorage_tap";
        public const string UpgradeStorageClose = "upgradestorage_close";
        public const string UpgradeStorageUpgrade = "upgradestorage_upgrade";

        /// <summary>
        /// Each starter pack key takes one argument, so the same pack value fills open, close,
        /// attempt, fail and success alike; for example string.Format(StarterPackOpen, 2) gives
        /// "starterpack_open_2".
        /// </summary>
        public const string StarterPackOpen = "starterpack_open_{0}";
        public const string StarterPackClose = "starterpack_close_{0}";
        public const string StarterPackPurchaseAttempt = "starterpack_purchaseattempt_{0}";
        public const string StarterPackPurchaseFail = "starterpack_purchasefail_{0}";
        public const string StarterPackPurchaseSuccess = "starterpack_purchasesuccess_{0}";
        
        /// <summary>
        /// Per-level keys, with one placeholder each for dish count, play time and coin amount.
        /// </summary>
        public const string LevelDishCount = "level_dishcount_{0}";
        public const string LevelPlayTime = "level_playtime_{0}";
        public const string LevelCoinAmount = "level_coinamount_{0}";

        /// <summary>
        /// Cook and CookResult are fixed keys; only CookRush needs an argument.
        /// </summary>
        public const string Cook = "cook";
        public const string CookRush = "cook_rush_{0}";
        public const string CookResult = "cook_result";

        /// <summary>
        /// Quiz keys take no arguments.
        /// </summary>
        public const string FoodQuizStart = "foodquiz_start";
        public const string FoodQuizCorrect = "foodquiz_correct";
        public const string FoodQuizWrong = "foodquiz_wrong";

        /// <summary>
        /// Takes one argument in {0}.
        /// </summary>
        public const string TriggerEvent = "triggerevent_{0}";

        /// <summary>
        /// Purchase keys take one argument, except BuyPlayerSkill, which takes two:
        /// string.Format(BuyPlayerSkill, 4, 1) gives "buy_playerskill_4_1".
        /// </summary>
        public const string BuyTool = "buy_tool_{0}";
        public const string BuyPlayerSkill = "buy_playerskill_{0}_{1}";
        public const string BuyBooster = "buy_booster_{0}";
        public const string BuyCustomization = "buy_customization_{0}";

        public const string ShopBuyVideo = "shopbuy_video";

        /// <summary>
        /// ShopGachaAddStepVideo is fixed. The three shopgacha keys below it each take one
        /// argument, with _gem_ and _video_ marking two of the variants.
        /// </summary>
        public const string ShopGachaAddStepVideo = "shopgacha_addstep_video";
        public const string ShopGacha = "shopgacha_{0}";
        public const string ShopGachaGem = "shopgacha_gem_{0}";
        public const string ShopGachaVideo = "shopgacha_video_{0}";

        public const string RateUsOpen = "rateus_open";
        public const string RateUsRating = "rateus_rating";

        /// <summary>
        /// Start and finish keys share the same two-slot shape, so a pair formatted with the same
        /// arguments differs only in start versus finish.
        /// </summary>
        public const string EventLevelStart = "event_level_start_{0}_{1}";
        public const string EventLevelFinish = "event_level_finish_{0}_{1}";

        /// <summary>
        /// The three invite keys take one argument each.
        /// </summary>
        public const string FBInviteSubmit = "fbinvite_sumbit_{0}";
        public const string FBInviteAccept = "fbinvite_accept_{0}";
        public const string FBInviteClaim = "fbinvite_claim_{0}";

        /// <summary>
        /// First-open keys are fixed strings with no placeholders. Nested screens extend the
        /// parent's key, as the firstopen_edit_ and firstopen_option_ prefixes show.
        /// </summary>
        public const string FirstOpenStore = "firstopen_store";
        public const string FirstOpenAchievemnt = "firstopen_achievement";
        public const string FirstOpenIngredient = "firstopen_ingredient";
        public const string FirstOpenEdit = "firstopen_edit";
        public const string FirstOpenEditKitchenBackground = "firstopen_edit_kitchenbackground";
        public const string FirstOpenEditKitchenWindow = "firstopen_edit_kitchenwindow";
        public const string FirstOpenEditKitchenDecoration1 = "firstopen_edit_kitchendecoration1";
        public const string FirstOpenEditKitchenDecoration2 = "firstopen_edit_kitchendecoration2";
        public const string FirstOpenEditKitchenDecoration3 = "firstopen_edit_kitchendecoration3";
        public const string FirstOpenEditKitchenDecoration4 = "firstopen_edit_kitchendecoration4";
        public const string FirstOpenEditKitchenTable = "firstopen_edit_kitchentable";
        public const string FirstOpenEditKitchenPet = "firstopen_edit_kitchenpet";
        public const string FirstOpenEditPlayer = "firstopen_edit_player";
        public const string FirstOpenOption = "firstopen_option";
        public const string FirstOpenOptionStore = "firstopen_option_store";
        public const string FirstOpenOptionRecipe = "firstopen_option_recipe";
        public const string FirstOpenOptionProfile = "firstopen_option_profile";
        public const string FirstOpenOptionIngredient = "firstopen_option_ingredient";
        public const string FirstOpenOptionTool = "firstopen_option_tool";
        public const string FirstOpenOptionMailbox = "firstopen_option_mailbox";
        public const string FirstOpenOptionSetting = "firstopen_option_setting";
        public const string FirstOpenOptionWhatsNew = "firstopen_option_whatsnew";
        public const string FirstOpenTool = "firstopen_tool";
        public const string FirstOpenPlayerSkill = "firstopen_playerskill";
        public const string FirstOpenBooster = "firstopen_booster";
        public const string FirstOpenShop = "firstopen_shop";
        public const string FirstOpenShopGacha = "firstopen_shopgacha";
        public const string FirstOpenRecipe = "firstopen_recipe";
        public const string FirstOpenFoodQuiz = "firstopen_foodquiz";
        public const string FirstOpenFBInvite = "firstopen_fbinvite";
    }
}
