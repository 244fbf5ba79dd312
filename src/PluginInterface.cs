using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Text;
using System.IO;
using System.Xml;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class PluginInterface
{
    #region Keys
    protected const string PublisherID = "pub-XXXXXXXXXXXXXXXX";
    protected const string consentPlayerPref = "AVPrivacyConsent";
    protected const string gdprPlayerPref = "AVGDPR";
    protected const string inEUPlayerPref = "AVInEU";
    #endregion
    #region Instances
    static AdMobConsent admobConsentInstance;
    public static AdMobConsent AdmobConsentInstance
    {
        get
        {
            if (admobConsentInstance == null)
            {
                admobConsentInstance =
                    new GameObject().AddComponent<AdMobConsent>();
            }
            admobConsentInstance.gameObject.name = "AVConsent";
            GameObject.DontDestroyOnLoad(admobConsentInstance.gameObject);
            return admobConsentInstance;
        }
    }

    public static Ads MobileAdsInstance
    {
        get
        {
            return Ads.Instance;
        }
    }
    #endregion
    #region Keys
    static JToken mKeys;
    #endregion
    #region Key Handling

    public static string GetKey(string path)
    {
        if (mKeys == null)
        {
            LoadKeys();
        }
        string[] folders = path.Split('/');
        JToken found = mKeys;
        for (int i = 0; i < folders.Length; i++)
        {
            found = found[folders[i]];
        }
        return found.Value<string>();
    }

    public static JArray GetArray(string path)
    {
        if (mKeys == null)
        {
            LoadKeys();
        }
        string[] folders = path.Split('/');
        JToken found = mKeys;
        for (int i = 0; i < folders.Length; i++)
        {
            found = found[folders[i]];
            Debug.Log(found);
        }
        return (JArray)found;
    }

    public static string GetPackageName()
    {
#if UNITY_IOS
        return GetKey("BaseLibrary/iOSPackage");
#else
        return GetKey("BaseLibrary/AndroidPackage");
#endif
    }

    static void LoadKeys()
    {
        TextAsset json = (TextAsset)Resources.Load("Keys", typeof(TextAsset));
        mKeys = JToken.Parse(json.text);
    }
    #endregion
    #region Base
    public class AdMobConsent :
            MonoBehaviour
    {
        bool downloadedEEALocation = false;
        bool locationReceived = false;

        static public void AddConsentExtra(ref GoogleMobileAds.Api.AdRequest.Builder request)
        {
            if (inEU)
            {
                request.Extras.Add("npa", Consent ? "0" : "1");
            }
        }

        public static bool Consent
        {
            get
            {
                if (PlayerPrefs.HasKey(PluginInterface.consentPlayerPref))
                {
                    return PlayerPrefs.GetInt(PluginInterface.consentPlayerPref) > 0;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool DoesHaveConsent
        {
            get
            {
                return true;
            }
        }

        public bool DoesHaveInEu
        {
            get
            {
                return false;
            }
        }

        public void Create()
        {
        }

        public bool GDPR
        {
            get
            {
                return true;
            }
        }

        public virtual void SetConsent(bool consent)
        {
            UnityEngine.Debug.Log("setting consent to : " + consent);
            PlayerPrefs.SetInt(PluginInterface.consentPlayerPref, consent ? 1 : 0);
            VideoAdManager.Instance.SetConsent();
            PluginInterface.MobileAdsInstance.RefreshAds();
        }

        public static bool inEU
        {
            get
            {
                return PlayerPrefs.GetInt(PluginInterface.inEUPlayerPref, 0) > 0;
            }
            private set
            {
                PlayerPrefs.SetInt(PluginInterface.inEUPlayerPref, value ? 1 : 0);
            }
        }

        protected void Start()
        {
            if (DoesHaveInEu == false)
            {
                StartCoroutine(PeriodicallyTryGettingEEALocation());
            }
            else if (DoesHaveConsent == false)
            {
                ShowConsentForm();
            }

        }

        IEnumerator PeriodicallyTryGettingEEALocation()
        {
            while (DoesHaveInEu == false)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    StartCoroutine(CheckIsInEEAOrUnknown());
                    yield break;
                }
                else
                {
                    yield return new WaitForSecondsRealtime(1f);
                }
            }
        }

        IEnumerator CheckIsInEEAOrUnknown()
        {
            WWW request = new WWW(PluginInterface.GetKey("AdMob/EEACheckLink"));

            while (request.isDone == false)
            {
                yield return null;
            }

            if (string.IsNullOrEmpty(request.error))
            {
                JSONNode result = JSON.Parse(request.text);

                bool isInEEAOrUnknown = result["is_request_in_eea_or_unknown"].AsBool;

                downloadedEEALocation = true;

                inEU = isInEEAOrUnknown;

                locationReceived = true;
            }
            else
            {
                StartCoroutine(PeriodicallyTryGettingEEALocation());
            }

            if (inEU && DoesHaveConsent == false)
            {
                ShowConsentForm();
            }
        }

        public void ShowConsentForm()
        {
            GameObject yes = new GameObject("ConsentYes");
            GameObject no = new GameObject("ConsentNo");
            UnityAction close = () => { Destroy(yes); Destroy(no); };
            yes.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { SetConsent(true); close(); });
            no.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { SetConsent(false); close(); });
        }
    }
    #endregion
    #region Ads

    public class Ads : Singleton<Ads>
    {
        public string ApplicationKey
        {
            get { return PluginInterface.GetKey("AdMob/AndroidApplicationKey"); }
        }
        public string BannerKey
        {
            get { return PluginInterface.GetKey("AdMob/AndroidBannerKey"); }
        }
        public string InterstitialKey
        {
            get { return PluginInterface.GetKey("AdMob/AndroidInterstitialKey"); }
        }

        Queue<bool> audioListenerQueue = new Queue<bool>();

        public override void Create()
        {
            if (created)
                return;

            base.Create();

            DontDestroyOnLoad(this.gameObject);

            SetApplicationID(ApplicationKey);
            RefreshAds();
            HideBanner();
        }

        private void SetApplicationID(string key)
        {
            GoogleMobileAds.Api.MobileAds.Initialize(key);
        }

        #region Banner Methods
        GoogleMobileAds.Api.BannerView _bannerView = null;
        public GoogleMobileAds.Api.BannerView bannerView
        {
            get
            {
                if (_bannerView == null)
                {
                    _bannerView = CreateBanner(BannerKey);
                }
                else
                {
                    return _bannerView;
                }

                return _bannerView;
            }
        }

        private static BannerEvent onBannerShown = new BannerEvent();
        public class BannerEvent : UnityEvent<float>
        {

        }

        public static void RemoveListenerOnBannerShown(UnityAction<float> action)
        {
            onBannerShown.RemoveListener(action);
        }

        public static void AddListenerOnBannerShown(UnityAction<float> action)
        {
            onBannerShown.AddListener(action);
        }

        bool bannerShownYet = false;
        public float BannerHeight
        {
            get
            {
                return bannerShownYet ? bannerView.GetHeightInPixels() : 0;
            }
        }
        GoogleMobileAds.Api.AdPosition adPosition = GoogleMobileAds.Api.AdPosition.Bottom;

        private GoogleMobileAds.Api.BannerView CreateBanner(string key)
        {
            GoogleMobileAds.Api.BannerView banner = new GoogleMobileAds.Api.BannerView(key, GoogleMobileAds.Api.AdSize.SmartBanner, adPosition);
            banner.SetPosition(0, -((int)banner.GetHeightInPixels()));
            banner.OnAdLoaded += this.OnBannerAdLoaded;
            banner.OnAdFailedToLoad += this.OnBannerAdFailedToLoad;
            banner.OnAdOpening += this.BannerOnAdOpened;
            banner.OnAdClosed += this.BannerOnAdClosed;
            banner.OnAdLeavingApplication += this.BannerOnAdLeavingApplication;
            return banner;
        }

        public void ShowBanner()
        {
            if (BannerController.HideCount < 1)
                bannerView.Show();
        }
        public void HideBanner()
        {
            bannerView.Hide();
        }

        private void OnBannerAdLoaded(object sender, EventArgs args)
        {
            bannerView.SetPosition(adPosition);
            Debug.Log("OnBannerAdLoaded event received");
            bannerShownYet = true;
            if (BannerHeight < 1)
            {
                Debug.Log("OnBannerAdLoaded - HideBanner");
                HideBanner();
            }
            else if (BannerController.BannerShown)
            {
                Debug.Log("OnBannerAdLoaded - ShowBanner");
                ShowBanner();
            }

            onBannerShown.Invoke(BannerHeight);
        }

        public void OnBannerAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
            Debug.Log("OnBannerAdFailedToLoad event received with message: "
                            + args.Message);

            if (!bannerShownYet)
            {
                HideBanner();
            }
        }

        public void BannerOnAdOpened(object sender, EventArgs args)
        {
            Debug.Log("BannerOnAdOpened event received");
        }

        public void BannerOnAdClosed(object sender, EventArgs args)
        {
            Debug.Log("BannerOnAdClosed event received");
        }

        public void BannerOnAdLeavingApplication(object sender, EventArgs args)
        {
            Debug.Log("BannerOnAdLeavingApplication event received");
        }

        #endregion
        #region Interstitial
        int interstitialsClosed;
        int interstitialsClosedRequired = 5;

        GoogleMobileAds.Api.InterstitialAd _interstitial = null;

        public GoogleMobileAds.Api.InterstitialAd interstitial
        {
            get
            {
                if (_interstitial == null)
                {
                    _interstitial = CreateInterstitial(InterstitialKey);
                }
                else
                {
                    return _interstitial;
                }

                return _interstitial;
            }
        }

        public UnityEngine.Events.UnityEvent onInterstitialClosed =
            new UnityEngine.Events.UnityEvent();

        public UnityEngine.Events.UnityEvent OnInterstitialClosed
        {
            get
            {
                return onInterstitialClosed;
            }
        }

        void RequestInterstitial()
        {
            if (_interstitial != null)
            {
                _interstitial.Destroy();
                _interstitial = null;
            }

            interstitial.LoadAd(RequestAd());
        }

        private GoogleMobileAds.Api.InterstitialAd CreateInterstitial(string key)
        {
            GoogleMobileAds.Api.InterstitialAd interstitial = new GoogleMobileAds.Api.InterstitialAd(key);
            interstitial.OnAdLoaded += this.OnInterstitialAdLoaded;
            interstitial.OnAdFailedToLoad += this.OnInterstitialAdFailedToLoad;
            interstitial.OnAdOpening += this.InterstitialOnAdOpened;
            interstitial.OnAdClosed += this.InterstitialOnAdClosed;
            interstitial.OnAdLeavingApplication += this.InterstitialOnAdLeavingApplication;

            return interstitial;
        }

        public bool ShowIntersitial()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                    return true;
                }

                Debug.Log("loading new ad");
                interstitial.LoadAd(RequestAd());
            }

            return false;
        }

        private void OnInterstitialAdLoaded(object sender, EventArgs args)
        {
            Debug.Log("OnInterstitialAdLoaded event received");
        }

        public void OnInterstitialAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
        {
            Debug.Log("OnInterstitialAdFailedToLoad event received with message: "
                            + args.Message);

            RequestInterstitial();
        }

        public void InterstitialOnAdOpened(object sender, EventArgs args)
        {
            lock (audioListenerQueue)
            {
                audioListenerQueue.Enqueue(true);
            }

            Debug.Log("InterstitialOnAdOpened event received");
        }

        public void InterstitialOnAdClosed(object sender, EventArgs args)
        {
            OnInterstitialClosed.Invoke();

            lock (audioListenerQueue)
            {
                audioListenerQueue.Enqueue(false);
            }

            interstitialsClosed++;

            if (interstitialsClosed % interstitialsClosedRequired == 1)
            {
                interstitialsClosedRequired *= 2;
            }

            RequestInterstitial();
            Debug.Log("InterstitialOnAdClosed event received");
        }

        public void InterstitialOnAdLeavingApplication(object sender, EventArgs args)
        {
            Debug.Log("InterstitialOnAdLeavingApplication event received");
        }

        #endregion

        public void RefreshAds()
        {
            bannerView.LoadAd(RequestAd());
            bannerView.Hide();
            RequestInterstitial();
        }

        IEnumerator HideAfterSecond()
        {
            yield return new WaitForSeconds(1f);
            if (!bannerShownYet)
            {
                HideBanner();
            }
        }

        GoogleMobileAds.Api.AdRequest RequestAd()
        {
            var b = new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice("SIMULATOR");
            AdMobConsent.AddConsentExtra(ref b);
            return b.Build();
        }

        #region Unity Method

        void Update()
        {
            if (audioListenerQueue.Count > 0)
            {
                lock (audioListenerQueue)
                {
                    while (audioListenerQueue.Count > 0)
                    {
                        AudioListener.pause = audioListenerQueue.Dequeue();
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            bannerView.Destroy();
            interstitial.Destroy();
        }
        #endregion
    }
    #endregion
    #region House Ads

    public class AVHouseAdManager : MonoBehaviour
    {
        public event EventAdData advertDataUpdated;
        public event EventAdImage advertImageDownloaded;

        public Action OnAdsFetched;

        const int MINUTES_BEFORE_XML_REFRESH = 60;

        public bool HasHouseAds
        {
            get
            {
                return (from advert in m_AdvertList where !advert.slotId.Contains("Interstitial") select advert).Count() > 0;
            }
        }
        public bool HasPromos
        {
            get
            {
                return (from advert in m_AdvertList where advert.slotId.Contains("promo") select advert).Count() > 0;
            }
        }

        protected virtual void AdvertDataUpdated()
        {
            if (advertDataUpdated != null)
            {
                advertDataUpdated();
            }
        }

        protected virtual void AdvertImageDownloaded(string slotId)
        {
            if (advertImageDownloaded != null)
            {
                advertImageDownloaded(slotId);
            }
        }

        private string m_XmlSrc = string.Empty;
        private string m_JsonSrc = string.Empty;
        private bool m_IsDownloadingNewJson = false;
        private bool m_IsDownloadingNewXML = false;
        private bool m_IsDownloadingImage = false;
        private List<AVHouseAd> m_AdvertList = new List<AVHouseAd>();
        private AVHouseAd m_CurrentAdvert;
        private AVHouseAd m_CurrentFullscreenAdvert;
        private List<AVHouseAdSlot> m_AdSlots;
        private string xmlCacheFilePath;
        private string jsonCacheFilePath;

        public bool HouseAdsLoaded
        {
            get
            {
                return (from ad in m_AdvertList where ad.active select ad).Count() > 0;
            }
        }

        public int houseAdTypeCountActive(string key)
        {
            return (from ad in m_AdvertList where ad.slotId.Contains(key) && ad.active && !ad.slotId.ToLower().Contains("FallBack".ToLower()) select ad).Count();
        }
        public void GetAdsFromServer(bool force)
        {
            if (AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty)
            {
                if (AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform().Contains("json"))
                {
                    LoadJsonFromCache();
                    if (force || (RequiresJsonUpdate() && AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty))
                    {
                        StartCoroutine(DownloadJsonFromServer());
                    }
                }
                else
                {
                    LoadXmlFromCache();
                    if (force || (RequiresXmlUpdate() && AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() != string.Empty))
                    {
                        StartCoroutine(DownloadXmlFromServer());
                    }
                }
            }
            else
            {
                LoadXmlFromCache();
            }
        }

        public void Create()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }

            GetAdsFromServer(true);
        }

        void Update()
        {
            if (!m_IsDownloadingNewXML && !m_IsDownloadingImage && !m_IsDownloadingNewJson && m_AdvertList != null)
            {
                for (int i = 0; i < m_AdvertList.Count; i++)
                {
                    if (m_AdvertList[i].active && m_AdvertList[i].image == null)
                    {
                        StartCoroutine(DownloadImageForAdvert(m_AdvertList[i]));
                        break;
                    }
                }
            }
        }

        string cachePath;

        public AVHouseAd GetAdFromSlot(string slot)
        {
            return GetAdsWithSlotID(slot).GetNextAdvert();
        }

        AVHouseAdSlot GetAdsWithSlotID(string slot)
        {
            AVHouseAdSlot toReturn = new AVHouseAdSlot();
            toReturn.Name = slot;

            if (m_AdSlots != null)
            {
                foreach (AVHouseAdSlot avSlot in m_AdSlots)
                {
                    if (avSlot.Name == slot)
                    {
                        return avSlot;
                    }
                }

                if (m_AdvertList != null)
                {
                    foreach (AVHouseAd ad in m_AdvertList)
                    {
                        if (ad.slotId.Contains(slot) && !ad.slotId.ToLower().Contains("FallBack".ToLower()))
                        {
                            if (ad.defaultAd)
                            {
                                toReturn.DefaultAdvert = ad;
                            }
                            else
                            {
                                toReturn.AddAdvert(ad);
                            }
                        }
                    }
                }
                toReturn.Reverse();
                m_AdSlots.Add(toReturn);
            }
            else
            {
                m_AdSlots = new List<AVHouseAdSlot>();
            }

            return toReturn;
        }

        public AVHouseAd GetAdvertAtSlot(string slot)
        {
            return GetAdvertAtSlot(slot, false);
        }

        public AVHouseAd GetAdvertAtSlot(string slot, bool allowNullImage)
        {
            if (m_AdvertList != null)
            {
                foreach (AVHouseAd ad in m_AdvertList)
                {
                    if (ad.slotId.Contains(slot))
                    {
                        if (!allowNullImage)
                        {
                            if (ad.image == null)
                            {
                                Debug.Log("AVHouseAdManager: AVHouseAd slot found for id '" + slot + "' but no image has downloaded yet.");
                                return null;
                            }
                        }
                        return ad;
                    }
                }
                Debug.Log("AVHouseManager: Failed to find a matching AVHouseAd slot for Id '" + slot + "'.");
            }
            return null;
        }

        IEnumerator DownloadImageForAdvert(AVHouseAd advert)
        {
            if (m_IsDownloadingImage || !advert.active || advert.image != null)
            {
                yield break;
            }

            m_IsDownloadingImage = true;

            string name = advert.slotId + advert.updateTime + ".png";
            string path = string.Empty;
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            path = Path.Combine(cachePath, name);
            advert.image = GetLocalImage(path);

            if (advert.image == null)
            {
                yield return StartCoroutine(DownloadImageToAdvert(advert, path));
            }

            m_IsDownloadingImage = false;
        }

        Texture2D GetLocalImage(string path)
        {
            if (File.Exists(path))
            {
                byte[] fileData = File.ReadAllBytes(path);
                Texture2D localImage = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                localImage.LoadImage(fileData);

                if (localImage != null && localImage.width > 20 && localImage.height > 20)
                {
                    return localImage;
                }
                else
                {
                    Debug.LogError("AVHouseAdManager.GetLocalImage() - Error loading image: " + path);
                }
            }
            return null;
        }

        IEnumerator DownloadImageToAdvert(AVHouseAd advert, string savePath)
        {
            WWW imageDownload = new WWW(advert.imageURL);
            yield return imageDownload;

            if (!string.IsNullOrEmpty(imageDownload.error))
            {
                Debug.LogError("Image Download error: " + imageDownload.error);
            }
            else
            {
                Texture2D tex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                imageDownload.LoadImageIntoTexture(tex);

                advert.image = tex;

                Directory.CreateDirectory(cachePath);
                FileStream stream = new FileStream(savePath, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(advert.image.EncodeToPNG());
                writer.Close();
                stream.Close();

                AdvertImageDownloaded(advert.slotId);
            }

            imageDownload.Dispose();

            System.GC.Collect();
        }

        #region JSON Loading

        private bool RequiresJsonUpdate()
        {
            string previousUpdateTimeString = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
            if (previousUpdateTimeString == string.Empty)
            {
                return true;
            }
            if (m_JsonSrc == null)
            {
                return true;
            }

            DateTime previousUpdateTime = DateTime.Parse(previousUpdateTimeString);
            TimeSpan timeSinceLastUpdate = DateTime.Now - previousUpdateTime;

            if (timeSinceLastUpdate.TotalMinutes >= MINUTES_BEFORE_XML_REFRESH)
            {
                return true;
            }

            return false;
        }

        void LoadJsonFromCache()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            jsonCacheFilePath = Path.Combine(cachePath, "advertCache.json");

            if (File.Exists(jsonCacheFilePath))
            {
                m_JsonSrc = File.ReadAllText(jsonCacheFilePath);
            }

            if (m_JsonSrc == string.Empty)
            {
                Debug.Log("AVHouseAdManager: JSON Cache Not Found.");
            }
            else
            {
                ParseJsonFile();
                AdvertDataUpdated();

                if (cachePath == null)
                {
                    cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
                }

                for (int i = 0; i < m_AdvertList.Count; i++)
                {
                    AVHouseAd currentAdvert = m_AdvertList[i];
                    string name = currentAdvert.slotId + currentAdvert.updateTime + ".png";
                    string path = Path.Combine(cachePath, name);
                    currentAdvert.image = GetLocalImage(path);
                    AdvertImageDownloaded(currentAdvert.slotId);
                }
            }
        }

        private IEnumerator DownloadJsonFromServer()
        {
            if (m_IsDownloadingNewJson)
            {
                yield break;
            }

            m_IsDownloadingNewJson = true;

            yield return new WaitForSecondsRealtime(2f);

            yield return StartCoroutine(DownloadJson(AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            if (m_JsonSrc != string.Empty)
            {
                ParseJsonFile();
            }
            else
            {
                Debug.LogError("Advert Json source was empty! From link: " + AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() + "/true");
            }
            if (m_AdSlots != null)
            {
                m_AdSlots.Clear();
            }
            else
            {
                m_AdSlots = new List<AVHouseAdSlot>();
            }
            m_IsDownloadingNewJson = false;

            if (OnAdsFetched != null)
            {
                OnAdsFetched();
            }
        }

        private void ParseJsonFile()
        {
            HouseAdJson jsonHolder = JsonUtility.FromJson<HouseAdJson>(m_JsonSrc);

            if (m_AdvertList == null)
            {
                m_AdvertList = new List<AVHouseAd>();
            }

            foreach (HouseAdJsonSlot slot in jsonHolder.slots)
            {
                AVHouseAd ad = GetAdFromCurrentNode(slot);
                if (ad == null)
                {
                    continue;
                }

                bool added = false;
                if (m_AdvertList == null)
                {
                    m_AdvertList = new List<AVHouseAd>();
                }
                for (int i = 0; i < m_AdvertList.Count; i++)
                {
                    if (m_AdvertList[i].slotId == ad.slotId)
                    {
                        added = true;
                        if (m_AdvertList[i].updateTime != ad.updateTime)
                        {
                            m_AdvertList[i] = ad;
                            i = m_AdvertList.Count;
                        }
                    }
                }
                if (!added)
                {
                    m_AdvertList.Add(ad);
                }
            }
        }

        IEnumerator DownloadJson(string jsonUrl)
        {
            if (jsonUrl != string.Empty && jsonUrl != "/true")
            {
                WWW jsonDownload = new WWW(jsonUrl);
                yield return jsonDownload;

                if (!string.IsNullOrEmpty(jsonDownload.error))
                {
                    Debug.LogError("Json Download Error(" + jsonUrl + "): " + jsonDownload.error);
                }
                else
                {
                    m_JsonSrc = Encoding.UTF8.GetString(jsonDownload.bytes, 0, jsonDownload.bytes.Length);

                    PlayerPrefs.SetString("TimeOfLastAdvertUpdate", DateTime.Now.ToString());
                    PlayerPrefs.Save();

                    Debug.Log("AVHouseAdManager json = " + m_JsonSrc);
                    PlayerPrefs.SetString("HOUSEADJSON", m_JsonSrc);

                    Directory.CreateDirectory(cachePath);
                    File.WriteAllText(jsonCacheFilePath, m_JsonSrc);

                    AdvertDataUpdated();
                }
            }
            else
            {
                Debug.LogError("AVHouseAdManager: Xml download string was empty");
            }
        }

        private AVHouseAd GetAdFromCurrentNode(HouseAdJsonSlot slot)
        {
            return new AVHouseAd()
            {
                updateTime = slot.updatetime,
                slotId = slot.slotid,
                adURL = slot.adurl,
                imageURL = slot.imgurl,
                HD = slot.hd == "true",
                x = slot.x,
                y = slot.y,
                active = slot.active
            };
        }

        [Serializable]
        public class HouseAdJsonSlot
        {
            public string slotid;
            public int updatetime;
            public bool active;
            public string adurl;
            public string imgurl;
            public string hd;
            public int x;
            public int y;
        }

        [Serializable]
        public class HouseAdJsonContainer
        {
        }

        [Serializable]
        public class HouseAdJson
        {
            public List<HouseAdJsonSlot> slots;
            public List<HouseAdJsonContainer> containers;
        }

        #endregion

        #region Xml Loading

        void LoadXmlFromCache()
        {
            if (cachePath == null)
            {
                cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
            }
            xmlCacheFilePath = Path.Combine(cachePath, "advertCache.xml");

            if (File.Exists(xmlCacheFilePath))
            {
                m_XmlSrc = File.ReadAllText(xmlCacheFilePath);
            }

            if (m_XmlSrc == string.Empty)
            {
                Debug.Log("AVHouseAdManager: XML Cache Not Found.");
            }
            else
            {
                ParseXmlFile();
                AdvertDataUpdated();

                if (cachePath == null)
                {
                    cachePath = Path.Combine(Application.persistentDataPath, "HouseAds/");
                }

                for (int i = 0; i < m_AdvertList.Count; i++)
                {
                    AVHouseAd currentAdvert = m_AdvertList[i];
                    string name = currentAdvert.slotId + currentAdvert.updateTime + ".png";
                    string path = Path.Combine(cachePath, name);
                    currentAdvert.image = GetLocalImage(path);
                    AdvertImageDownloaded(currentAdvert.slotId);
                }
            }
        }

        private bool RequiresXmlUpdate()
        {
            string previousUpdateTimeString = PlayerPrefs.GetString("TimeOfLastAdvertUpdate");
            if (previousUpdateTimeString == string.Empty)
            {
                return true;
            }
            if (m_XmlSrc == null)
            {
                return true;
            }

            DateTime previousUpdateTime = DateTime.Parse(previousUpdateTimeString);
            TimeSpan timeSinceLastUpdate = DateTime.Now - previousUpdateTime;

            if (timeSinceLastUpdate.TotalMinutes >= MINUTES_BEFORE_XML_REFRESH)
            {
                return true;
            }

            return false;
        }

        private IEnumerator DownloadXmlFromServer()
        {
            if (m_IsDownloadingNewXML)
            {
                yield break;
            }

            m_IsDownloadingNewXML = true;

            yield return new WaitForSecondsRealtime(2f);

            yield return StartCoroutine(DownloadXML(AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() + "/true"));
            if (m_XmlSrc != string.Empty)
            {
                ParseXmlFile();
            }
            else
            {
                Debug.LogError("Advert XML source was empty! From link: " + AVHouseAdManager.HouseAdUrls.GetUrlForCurrentPlatform() + "/true");
            }
            if (m_AdSlots != null)
            {
                m_AdSlots.Clear();
            }
            else
            {
                m_AdSlots = new List<AVHouseAdSlot>();
            }
            m_IsDownloadingNewXML = false;

            if (OnAdsFetched != null)
            {
                OnAdsFetched();
            }
        }

        private void ParseXmlFile()
        {
            StringReader xmlStringReader = new StringReader(m_XmlSrc);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(xmlStringReader, settings);

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "container")
                    {
                        string slotId = reader.GetAttribute("slotid");
                        if (slotId == "showingHouseAds")
                        {
                        }
                    }

                    if (reader.Name == "ad")
                    {
                        AVHouseAd ad = GetAdFromCurrentNode(reader);

                        bool added = false;
                        if (m_AdvertList == null)
                        {
                            m_AdvertList = new List<AVHouseAd>();
                        }
                        for (int i = 0; i < m_AdvertList.Count; i++)
                        {
                            if (m_AdvertList[i].slotId == ad.slotId)
                            {
                                added = true;
                                if (m_AdvertList[i].updateTime != ad.updateTime)
                                {
                                    m_AdvertList[i] = ad;
                                    i = m_AdvertList.Count;
                                }
                            }
                        }
                        if (!added)
                        {
                            m_AdvertList.Add(ad);
                        }
                    }
                }
            }
        }

        private AVHouseAd GetAdFromCurrentNode(XmlReader reader)
        {
            AVHouseAd ad = new AVHouseAd();
            string value = reader.GetAttribute("updatetime");
            if (!string.IsNullOrEmpty(value))
            {
                ad.updateTime = int.Parse(value);
            }
            ad.slotId = reader.GetAttribute("slotid");
            ad.adURL = reader.GetAttribute("adurl");
            ad.imageURL = reader.GetAttribute("imgurl");
            value = reader.GetAttribute("hd");
            if (value == "true")
            {
                ad.HD = true;
            }
            value = reader.GetAttribute("x");
            if (!string.IsNullOrEmpty(value))
            {
                ad.x = float.Parse(value);
            }
            value = reader.GetAttribute("y");
            if (!string.IsNullOrEmpty(value))
            {
                ad.y = float.Parse(value);
            }
            value = reader.GetAttribute("active");
            if (value == "1")
            {
                ad.active = true;
            }
            return ad;
        }

        IEnumerator DownloadXML(string xmlURL)
        {
            if (xmlURL != string.Empty && xmlURL != "/true")
            {
                WWW xmlDownload = new WWW(xmlURL);
                yield return xmlDownload;

                if (!string.IsNullOrEmpty(xmlDownload.error))
                {
                    Debug.LogError("Xml Download Error(" + xmlURL + "): " + xmlDownload.error);
                }
                else
                {
                    m_XmlSrc = Encoding.UTF8.GetString(xmlDownload.bytes, 0, xmlDownload.bytes.Length);

                    PlayerPrefs.SetString("TimeOfLastAdvertUpdate", DateTime.Now.ToString());
                    PlayerPrefs.Save();

                    Debug.Log("AVHouseAdManager xml = " + m_XmlSrc);
                    PlayerPrefs.SetString("HOUSEADXML", m_XmlSrc);

                    Directory.CreateDirectory(cachePath);
                    File.WriteAllText(xmlCacheFilePath, m_XmlSrc);

                    AdvertDataUpdated();
                }
            }
            else
            {
                Debug.LogError("AVHouseAdManager: Xml download string was empty");
            }
        }
        #endregion

        #region House Ads Urls

        public class HouseAdUrls
        {
            public static string GetUrlForCurrentPlatform()
            {
                return PluginInterface.GetKey("HouseAds/AndroidLink");
            }
        }
        #endregion
    }
    #endregion
    #region IAP

    [Serializable]
    public class AVIAP
    {
        public IAPKey KeyEnum;
        public string name;
        public string displayName;
        public string androidSKU;
        public string iOSSKU;
        public string amazonSKU;
        public string amazonUGSKU;
        public Action onPurchase;
        public bool consumable;
        public string price;
        public int amount;

        public void Purchase()
        {
            if (!HasBeenPurchased())
            {
                onPurchase();
            }
            PlayerPrefs.SetInt("AVPurchase" + androidSKU, 1);
        }

        public bool HasBeenPurchased()
        {
            if (consumable) { return false; }
            return PlayerPrefs.GetInt("AVPurchase" + androidSKU,0) == 1;
        }
    }

    public class Billing : MonoBehaviour
    {
        bool isInitialized;
        public void Create()
        {
            LoadSKUS();
            LoadOptions();
            Debug.Log("AV IAP Create");
        }

        public void RestorePurchases()
        {
            if (isInitialized)
            {
                OnePF.OpenIAB.restoreTransactions();
            }
        }

        public void RequestPurchase(AVIAP product)
        {
            if (isInitialized)
            {
                Debug.Log("AV IAP Request purchase:" + product.name);
#if UNITY_ANDROID
                OnePF.OpenIAB.purchaseProduct(product.androidSKU);
#endif
            }
            else
            {
                Debug.Log("AV IAP no inited");
            }
        }

        #region Unity Methods

        void OnApplicationPause(bool p)
        {

        }



        void OnEnable()
        {
            Debug.Log("AV IAP Enable");
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += OnRestoreEvent;
        }

        void OnDisable()
        {
            Debug.Log("AV IAP Disable");
            // Remove all event handlers
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;
            OpenIABEventManager.transactionRestoredEvent -= OnRestoreEvent;
        }
        void LoadOptions()
        {
#if UNITY_ANDROID
            OnePF.Options options = new OnePF.Options();
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            options.checkInventory = false;
            options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_EVERYTHING;
            options.prefferedStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
            options.availableStoreNames = new string[] { OnePF.OpenIAB_Android.STORE_GOOGLE };
            options.storeKeys.Add(OnePF.OpenIAB_Android.STORE_GOOGLE, PluginInterface.GetKey("Billing/AndroidStoreKey"));
            options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;

            OnePF.OpenIAB.init(options);
#endif

            Debug.Log("AV IAP LoadOptions");
        }

        void LoadSKUS()
        {
#if UNITY_ANDROID
            foreach (AVIAP product in PluginInterface.products)
            {
                if (product.androidSKU != null)
                    OnePF.OpenIAB.mapSku(product.name, OnePF.OpenIAB_Android.STORE_GOOGLE, product.androidSKU);
            }
#endif

        }

        void OnBillingSupportedEvent()
        {
            Debug.Log("AV IAP OnBillingSupported");
            isInitialized = true;
            string[] skus = new string[PluginInterface.products.Count];
            for (int i = 0; i < skus.Length; i++)
            {
                skus[i] = PluginInterface.products[i].androidSKU;
            }
            OnePF.OpenIAB.queryInventory(skus);
        }

        void OnBillingNotSupportedEvent(string s)
        {
            Debug.Log("AV IAP not supported " + s);
        }

        void OnQueryInventorySucceededEvent(OnePF.Inventory inventory)
        {
            Debug.Log("AV IAP OnQueryInventorySucceededEvent");
            if (inventory != null)
            {
                Debug.Log(inventory.ToString());
                List<OnePF.SkuDetails> products = inventory.GetAllAvailableSkus();

                foreach (OnePF.SkuDetails p in products)
                {
                    foreach (AVIAP product in PluginInterface.products)
                    {
                        if (product.name.Equals(p.Sku))
                        {
                            product.price = p.Price;
                        }
                    }
                }

                List<OnePF.Purchase> purchases = inventory.GetAllPurchases();
                foreach (OnePF.Purchase purchase in purchases)
                {
                    foreach (AVIAP product in PluginInterface.products)
                    {
                        if (product.name == purchase.Sku)
                        {
                            if (product.consumable)
                            {
                                OnePF.OpenIAB.consumeProduct(purchase);
                            }
                            else
                            {
                                if (!product.HasBeenPurchased())
                                {
                                    Debug.Log("purchasing product : " + product.displayName);
                                    product.Purchase();
                                }
                            }
                        }
                    }
                }
            }
        }

        void OnQueryInventoryFailedEvent(string s)
        {
        }

        void OnRestoreEvent(string purchase)
        {
            Debug.Log("RESTORE " + purchase);
            foreach (AVIAP product in PluginInterface.products)
            {
                if (product.name == purchase)
                {
                    product.onPurchase();
                }
            }
        }

        void OnPurchaseSucceededEvent(OnePF.Purchase purchase)
        {
            Debug.Log("AV IAP OnPurchaseSucceededEvent: " + purchase.ToString() + " " + PluginInterface.products.ToString());
            foreach (AVIAP product in PluginInterface.products)
            {
                if (product.name.Equals(purchase.Sku))
                {
                    GoogleAnalyticsV4.Instance.LogEvent("Purchased IAP", "IAP Bought - " + product.name, string.Format("{0:t}", DateTime.Now), 0);
                    if (product.consumable)
                    {
                        OnePF.OpenIAB.consumeProduct(purchase);
                    }
                    else
                    {
                        product.Purchase();
                    }
                }
            }
        }

        void OnPurchaseFailedEvent(int i, string s)
        {
            Debug.Log("AV IAP OnPurchaseFailedEvent: " + s);
        }

        void OnConsumeSucceededEvent(OnePF.Purchase purchase)
        {
            Debug.Log("AV IAP OnConsumeSucceededEvent");
            foreach (AVIAP product in PluginInterface.products)
            {
                if (product.name == purchase.Sku)
                {
                    product.onPurchase();
                }
            }
            Debug.Log("Consume Success" + purchase.ToString());
        }

        void OnConsumeFailedEvent(string s)
        {

        }

        #endregion
    }
    #endregion
    #region Notifications

    public enum NotificationType
    {
        BigPicStyle,
        MediaStyle,
        BigTextStyle,
    }

    public class NativeManager : MonoBehaviour
    {
        public void Create() { }

        public virtual void RequestNotificationPermission() { }
        public virtual void CancelNotifications() { }
        public virtual void SetNotification(DateTime when, string title, string contents, int index, NotificationType type) { }
        public virtual void SetNotification(DateTime when, string title, string contents, NotificationType type) { }

        public virtual void OpenStoreToApp(string app) { }
        public virtual void OpenStoreToRate() { }
        public virtual int FromNotification()
        {
            return -1;
        }
    }

    public class NativeManagerAndroid : NativeManager
    {
        AndroidJavaObject nativeManager;
        int notificationCount = 0;

        void Awake()
        {
            Debug.Log("AV game services awake");
            AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass notificationManagerClass = new AndroidJavaClass("com.torriro.unityplugins.notifications.NotificationManager");

            nativeManager = notificationManagerClass.CallStatic<AndroidJavaObject>("getInstance", unityActivity);
        }

        public override void CancelNotifications()
        {
            notificationCount = 0;
            nativeManager.Call("clearNotifications");
        }

        public override void SetNotification(DateTime when, string title, string contents, int index, NotificationType type)
        {
            Debug.Log("Start Notification code");
            if (when.CompareTo(DateTime.Now.AddMinutes(1)) > 0)
            {
                Debug.Log("Call Native Notification code");
                nativeManager.Call("startNotification", ((int)GetTime(when)).ToString(), title, contents, index, (int)type);
            }
        }

        public override void SetNotification(DateTime when, string title, string contents, NotificationType type)
        {
            Debug.Log("Start Notification code");
            if (when.CompareTo(DateTime.Now.AddMinutes(1)) > 0)
            {
                Debug.Log("Call Native Notification code");
                nativeManager.Call("startNotification", ((int)GetTime(when)).ToString(), title, contents, notificationCount, (int)type);
                notificationCount++;
            }
        }

        double GetTime(DateTime when)
        {
            return (when - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }

        public override void OpenStoreToRate()
        {
            nativeManager.Call("openStoreToRate");
        }

        public override void OpenStoreToApp(string appLink)
        {
            nativeManager.Call("openStoreToApp", appLink);
        }

        public override int FromNotification()
        {
            return nativeManager.Call<int>("fromNotification");
        }
    }

    public class NativeManagerIOS : NativeManager
    {
    }

    static PluginInterface instance;

    static public PluginInterfaceAndroid Instance
    {
        get
        {
            if (instance == null)

                instance = new PluginInterfaceAndroid();
            return instance as PluginInterfaceAndroid;
        }

    }


    public static List<AVIAP> products;

    static AVHouseAdManager m_HouseAdInstance;
    public static AVHouseAdManager HouseAdInstance
    {
        get
        {
            if (m_HouseAdInstance == null)
            {
                m_HouseAdInstance = new GameObject().AddComponent<AVHouseAdManager>();
                m_HouseAdInstance.gameObject.name = "AVHouseAdManager";
                GameObject.DontDestroyOnLoad(m_HouseAdInstance.gameObject);
            }
            return m_HouseAdInstance;
        }
    }


    static Billing billingInstance;
    public static Billing BillingInstance
    {
        get
        {
            if (billingInstance == null)
            {
                billingInstance = new GameObject().AddComponent<Billing>();
            }
            billingInstance.gameObject.name = "BillingManager";
            GameObject.DontDestroyOnLoad(billingInstance.gameObject);
            return billingInstance;
        }
    }

    static NativeManager nativeInstance;
    public static NativeManager NativeInstance
    {
        get
        {
            if (nativeInstance == null)
            {
                nativeInstance = new GameObject().AddComponent<NativeManagerAndroid>();
                nativeInstance.gameObject.name = "AVNativeManager";
                GameObject.DontDestroyOnLoad(nativeInstance.gameObject);
            }
            return nativeInstance;
        }
    }
    #endregion
}
