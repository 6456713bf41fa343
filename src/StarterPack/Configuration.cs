/*
 * A scene-persistent singleton holding game settings set in the inspector: the icon, local
 * notifications, in-app purchase IDs, ads game ID, banners, video reward, cross-promo data, store
 * app IDs and publisher account. Awake keeps the first instance across scene loads and destroys
 * later copies. All fields are exposed only through read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalNotifications;
using Models;

namespace StarterPack
{
    public class Configuration : MonoBehaviour
    {
        static Configuration _instance;
        public static Configuration SharedInstance
        {
            get
            {
                return _instance;
            }
        }

        #region Editor
        [SerializeField]
        Texture2D gameIcon;

        [SerializeField]
        List<LocalNotificationModel> localNotifiactions;

        [Header("InApp Purchase")]
        [SerializeField]
        string androidSecretKey;
        [SerializeField]
        List<string> androidSKU;
        [SerializeField]
        List<string> iosProductID;

        [Header("Ads Manager")]
        [SerializeField]
        private string gameID;

        [Header("Banner Ad Settings")]
        [SerializeField]
        private Banner[] banners;

        [Header("Rewarded Video Settings")]
        [Tooltip("Reward amount")]
        [SerializeField]
        private int videoReward;

        [Header("Cross Promotion")]
        [SerializeField]
        private long crossPromoID = 0;
        [SerializeField]
        private CrossPromoSDK.GameGenreType[] gameGenre;
        [SerializeField]
        private Sprite moreGamesLocalImage;

        [Header("Rate us")]
        [SerializeField]
        private string iOSAppID = string.Empty;
        [SerializeField]
        private string androidAppID = string.Empty;

        [Header("Local Notifications")]
        [SerializeField]
        private bool isEnabled = true;

        /// <summary>
        /// Defaults to true, so a newly added component is in test mode until this box is cleared.
        /// </summary>
        [SerializeField]
        private bool isTestEnabled = true;
        [Header("Publisher Account Settings")]
        [SerializeField]
        private AccountTitle accountUsed = AccountTitle.QuadaZaGames;

        #endregion Editor


        #region Properties

        public string IOSAppID { get { return iOSAppID; } }
        public string AndroidAppID { get { return androidAppID; } }

        /// <summary>
        /// Reads the account from AdsManager, not from this component's accountUsed. Titles absent
        /// from the switch, including this component's default, yield an empty string.
        /// </summary>
        public string SupportEmail
        {
            get
            {
                string supportEmail = string.Empty;
                switch (AdsManager.SharedInstance.AccountUsed)
                {
                    case AccountTitle.CaldaTro:
                        supportEmail = "support@studio-three.example";
                        break;
                    case AccountTitle.RaldeRen:
                        supportEmail = "support@studio-four.example";
                        break;
                    case AccountTitle.DorroRexStudios:
                        supportEmail = "support@studio-one.example";
                        break;
                }
                return supportEmail;
            }
        }

        public bool IsLocalNotificationsEnabled { get { return isEnabled; } }

        public Texture2D GameIcon { get { return gameIcon; } }

        /// <summary>
        /// Returns the serialized list itself, so changes made by callers alter this component's
        /// data.
        /// </summary>
        public List<LocalNotificationModel> LocalNotifiactions { get { return localNotifiactions; } }

        public string AndroidSecretKey { get { return androidSecretKey; } }

        public List<string> AndroidSKU { get { return androidSKU; } }

        public List<string> IosProductID
        {
            get
            {
                return iosProductID;
            }
        }

        public string GameID { get { return gameID; } }

        public bool IsTestEnabled { get { return isTestEnabled; } }

        public Banner[] Banners { get { return banners; } }

        public int VideoReward { get { return videoReward; } }

        public AccountTitle AccountUsed { get { return accountUsed; } }

        public long CrossPromoID { get { return crossPromoID; } }

        public CrossPromoSDK.GameGenreType[] GameGenre { get { return gameGenre; } }

        public Sprite MoreGamesLocalImage { get { return moreGamesLocalImage; } }

        #endregion Properties

        #region Unity Methods

        /// <summary>
        /// The first instance is kept across scene loads. A copy arriving with a later scene
        /// removes its own GameObject immediately, so SharedInstance never changes once set.
        /// </summary>
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
                DestroyImmediate(gameObject);
        }
        #endregion Unity Methods
    }
}
