using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

namespace SolvoTix
{
    [CSingletonAttribute(useLazyInitialization: true)]
    public class CPromoManager : CSingleton<CPromoManager>
    {
        #region Nested classes
        public interface ResponseParser
        {
            List<CPromoManager.ResponseAppInfo> ParseResponse(string response);
        }

        public class ResponseAppInfo
        {
            public ResponseAppInfo(string name, string bundleId, string shopUrl, string moreGamesUrl, string imageUrl)
            {
                Name = name;
                BundleId = bundleId;
                ShopUrl = shopUrl;
                MoreGamesUrl = moreGamesUrl;
                ImageUrl = imageUrl;
            }

            public string Name { get; private set; }
            public string BundleId { get; private set; }
            public string ShopUrl { get; private set; }
            public string MoreGamesUrl { get; private set; }
            public string ImageUrl { get; private set; }
        }

        public class AppInfo
        {
            private string url;
            private string moreGamesUrl;

            public AppInfo(string name, string bundleId, string url, string moreGamesUrl, Texture2D image)
            {
                Name = name;
                BundleId = bundleId;
                this.url = url;
                this.moreGamesUrl = moreGamesUrl;
                Image = image;
            }

            public string Name { get; private set; }
            public string BundleId { get; private set; }
            public string Url { get { return !string.IsNullOrEmpty(url) ? url : moreGamesUrl; } private set { } }
            public string MoreGamesUrl { get { return !string.IsNullOrEmpty(moreGamesUrl) ? moreGamesUrl : url; } private set { } }
            public Texture2D Image { get; private set; }
        }
        #endregion

        private const string prefsAppName = "promoAppName";
        private const string prefsAppBundleId = "promoAppBundleId";
        private const string prefsAppUrl = "promoAppUrl";
        private const string prefsAppMoreGamesUrl = "promoAppMoreGamesUrl";
        private const string prefsAppImageUrl = "promoAppImageUrl";
        private const string prefsNextHitTime = "promoNextHitTime";
        private const string prefsInstallTime = "promoInstallTime";
        private const string prefsInstalledAppPrefix = "promoInstalledApp";

        ObscuredString HitUrl
        {
            get
            {
                string url = "https://promo-data.example/req/apps/list/";
#if UNITY_ANDROID
                url += "android/";
#elif UNITY_IOS
                url += "ios/";
#else
                url += "amazon/";
#endif

                url += Application.bundleIdentifier;

                return url;
            }
        }
        private AppInfo appInfo;

        private DateTime nextHitTime = new DateTime();
        private DateTime installTime = new DateTime();

        private bool inited = false;

        private ResponseParser responseParser;

        static string imageFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "promoAppImage.png"); }
        }

        public AppInfo PromoAppInfo
        {
            get { return InfoValid(true, true) && !IsAppInstalled() ? appInfo : null; }
        }

        public string MoreGamesAppInfo
        {
            get { return InfoValid(false, false) && !IsAppInstalled() ? appInfo.MoreGamesUrl : ""; }
        }

        protected override void Init()
        {
            if (inited)
                return;
            inited = true;

            LoadInfo();

            nextHitTime = GetDateTimePref(prefsNextHitTime);
            installTime = GetDateTimePref(prefsInstallTime);
        }

        public void SetResponseParser(ResponseParser responseParser)
        {
            this.responseParser = responseParser;
        }

        public void RefreshInfo()
        {
            StartCoroutine(Hit());
        }

        public void SetAppInstalling()
        {
            if (InfoValid())
            {
                installTime = DateTime.Now.AddDays(1);
                SetDateTimePref(prefsInstallTime, installTime);
            }
        }

        public bool AppInstallFinished()
        {
            return InfoValid() && CheckInstallTime() >= DateTime.Now && IsAppInstalled();
        }

        public void SetPlayerRewarded()
        {
            if (AppInstallFinished())
            {
                PlayerPrefs.SetInt(prefsInstalledAppPrefix + appInfo.BundleId, 1);
                DeleteInfo();
                installTime = new DateTime();
                SetDateTimePref(prefsInstallTime, installTime);

                StartCoroutine(Hit(true));
            }
        }

        void Reset()
        {
            DeleteInfo();
            PlayerPrefs.DeleteKey(prefsNextHitTime);
            PlayerPrefs.DeleteKey(prefsInstallTime);

            PlayerPrefs.DeleteKey(prefsInstalledAppPrefix + "com.rensaRen.slotsworldchampionship");
            PlayerPrefs.DeleteKey(prefsInstalledAppPrefix + "com.rensaren.pharaonslots");
            PlayerPrefs.DeleteKey(prefsInstalledAppPrefix + "com.aldagames.zombiekiller");
            PlayerPrefs.DeleteKey(prefsInstalledAppPrefix + "com.rensaRen.royalJourney");
        }

        IEnumerator Hit(bool force = false)
        {
            if (!force && nextHitTime > DateTime.Now)
                yield break;

            if (responseParser == null)
                yield break;

            DateTime installTime = CheckInstallTime();

            if (installTime != new DateTime())
                yield break;

            string url = HitUrl;
            WWW www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                nextHitTime = DateTime.Now.AddHours(1);
                SetDateTimePref(prefsNextHitTime, nextHitTime);

                yield break;
            }

            nextHitTime = DateTime.Now.AddDays(1);
            SetDateTimePref(prefsNextHitTime, nextHitTime);

            List<ResponseAppInfo> apps = responseParser.ParseResponse(www.text);
            www.Dispose();
            if (apps == null)
                yield break;

            bool promote = false;
            foreach (ResponseAppInfo info in apps)
            {
                if (!IsAppInstalled(info.BundleId))
                {
                    promote = true;
                    SaveInfo(info);
                    break;
                }
            }

			if (apps.Count == 0 || !promote)
                DeleteInfo();
        }

        bool IsAppInstalled()
        {
            if (appInfo == null)
                return false;

            return IsAppInstalled(appInfo.BundleId);
        }

        bool IsAppInstalled(string bundleId)
        {
            if (string.IsNullOrEmpty(bundleId))
                return false;

            bool installed = false;

            installed = PlayerPrefs.GetInt(prefsInstalledAppPrefix + bundleId, 0) == 1;
            if (installed)
                return true;

            AndroidJavaObject launchIntent = null;
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                Debug.Log(" ********LaunchOtherApp ");
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
                packageManager.Dispose();
                activity.Dispose();
                jc.Dispose();
            }
            catch (System.Exception e)
            {
                Debug.Log("exception" + e.Message);
            }

            if (launchIntent == null)
                return false;

            launchIntent.Dispose();
            return true;
        }

        DateTime GetDateTimePref(string name)
        {
            string str = PlayerPrefs.GetString(name);
            if (string.IsNullOrEmpty(str))
            {
                DateTime defaultValue = new DateTime();
                SetDateTimePref(name, defaultValue);
                return defaultValue;
            }

            long temp = Convert.ToInt64(str);
            return DateTime.FromBinary(temp);
        }

        void SetDateTimePref(string name, DateTime dateTime)
        {
            PlayerPrefs.SetString(name, dateTime.ToBinary().ToString());
        }

        DateTime CheckInstallTime()
        {
            if (installTime < DateTime.Now)
            {
                installTime = new DateTime();
                SetDateTimePref(prefsInstallTime, installTime);
            }

            return installTime;
        }

        void SaveInfo(ResponseAppInfo app)
        {
            if (string.IsNullOrEmpty(app.BundleId))
                return;
            if (string.IsNullOrEmpty(app.ShopUrl) && string.IsNullOrEmpty(app.MoreGamesUrl))
                return;

            if (PlayerPrefs.GetString(prefsAppName, string.Empty).Equals(app.Name) &&
                PlayerPrefs.GetString(prefsAppBundleId, string.Empty).Equals(app.BundleId) &&
                PlayerPrefs.GetString(prefsAppUrl, string.Empty).Equals(app.ShopUrl) &&
                PlayerPrefs.GetString(prefsAppMoreGamesUrl, string.Empty).Equals(app.MoreGamesUrl) &&
                PlayerPrefs.GetString(prefsAppImageUrl, string.Empty).Equals(app.ImageUrl))
                return;

            if (!string.IsNullOrEmpty(app.ImageUrl))
            {
                StartCoroutine(FetchImageAtUrl(app.ImageUrl, (texture) =>
                {
                    if (!texture)
                        return;

                    bool saved = SaveImage(texture);
                    if (!saved)
                        return;

                    PlayerPrefs.SetString(prefsAppName, app.Name);
                    PlayerPrefs.SetString(prefsAppBundleId, app.BundleId);
                    PlayerPrefs.SetString(prefsAppUrl, app.ShopUrl);
                    PlayerPrefs.SetString(prefsAppMoreGamesUrl, app.MoreGamesUrl);
                    PlayerPrefs.SetString(prefsAppImageUrl, app.ImageUrl);

                    appInfo = new AppInfo(app.Name, app.BundleId, app.ShopUrl, app.MoreGamesUrl, texture);
                }));
            }
            else
            {
                PlayerPrefs.SetString(prefsAppName, app.Name);
                PlayerPrefs.SetString(prefsAppBundleId, app.BundleId);
                PlayerPrefs.SetString(prefsAppUrl, app.ShopUrl);
                PlayerPrefs.SetString(prefsAppMoreGamesUrl, app.MoreGamesUrl);
                PlayerPrefs.SetString(prefsAppImageUrl, app.ImageUrl);

                appInfo = new AppInfo(app.Name, app.BundleId, app.ShopUrl, app.MoreGamesUrl, null);
            }
        }

        void LoadInfo()
        {
            string name = PlayerPrefs.GetString(prefsAppName, string.Empty);
            string bundleId = PlayerPrefs.GetString(prefsAppBundleId, string.Empty);
            string url = PlayerPrefs.GetString(prefsAppUrl, string.Empty);
            string moreGames = PlayerPrefs.GetString(prefsAppMoreGamesUrl, string.Empty);
            Texture2D texture = LoadImage();

            appInfo = new AppInfo(name, bundleId, url, moreGames, texture);

            if (!InfoValid())
                DeleteInfo();
        }

        void DeleteInfo()
        {
            PlayerPrefs.DeleteKey(prefsAppName);
            PlayerPrefs.DeleteKey(prefsAppBundleId);
            PlayerPrefs.DeleteKey(prefsAppUrl);
            PlayerPrefs.DeleteKey(prefsAppMoreGamesUrl);
            PlayerPrefs.DeleteKey(prefsAppImageUrl);

            File.Delete(imageFilePath);

            appInfo = null;
        }

        bool InfoValid(bool imageNeeded = false, bool nameNeeded = false)
        {
            if (appInfo == null)
                return false;         
            if (string.IsNullOrEmpty(appInfo.BundleId))
                return false;
            if (string.IsNullOrEmpty(appInfo.Url) && string.IsNullOrEmpty(appInfo.MoreGamesUrl))
                return false;
            if (nameNeeded && string.IsNullOrEmpty(appInfo.Name))
                return false;
            if (imageNeeded && appInfo.Image == null)
                return false;

            return true;
        }

        IEnumerator FetchImageAtUrl(string url, Action<Texture2D> OnGetTexture)
        {
            WWW www = new WWW(url);
            yield return www;

            if (string.IsNullOrEmpty(www.error) && OnGetTexture != null)
                OnGetTexture(www.texture);

            www.Dispose();
            www = null;
        }

        bool SaveImage(Texture2D texture)
        {
            try
            {
                byte[] pngData = texture.EncodeToPNG();

                File.WriteAllBytes(imageFilePath, pngData);
                return true;
            }
            catch
            {

            }

            return false;
        }

        Texture2D LoadImage()
        {
            if (File.Exists(imageFilePath))
            {
                try
                {
                    Texture2D texture = new Texture2D(740, 330, TextureFormat.RGB24, false);

                    byte[] pngData = File.ReadAllBytes(imageFilePath);
                    texture.LoadImage(pngData);

                    return texture;
                }
                catch
                {
                    File.Delete(imageFilePath);
                }
            }

            return null;
        }
    }
}
