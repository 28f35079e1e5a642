/*
 * Starts the asset-bundle pipeline. init picks a per-platform server folder, makes sure the local
 * cache folder exists, and reads the embedded Config/bootConfig XML for the server URL and bundle
 * config name. If that succeeds, it decides between online and offline mode and hands over to
 * BundleManager.init, registering _allBundlesLoaded to receive the result. That handler
 * unsubscribes itself and forwards to SuccessCallback or ErrorCallback, so both should be set
 * before init is called. BundleManager reads the static fields filled here when it starts.
 */
using System;
using System.IO;
using System.Xml; 
using UnityEngine;

public class BootManager
    {
		public const string BUNDLES_PATH = "Bundles/";
        public const string CONFIG_PATH = "Config/";
        private const string ANDROID_PATH = "Android/";
        private const string IPHONE_PATH = "IPhone/";
        private const string Web_PATH = "Web/";

        private const string _bootConfigName = "bootConfig";
		public static string ServerPath;
        public static string LocalPath;
        private static string _platformPath;
		public static string BundleConfigName;
        public static bool isOnline;

        public static SuccessHandler SuccessCallback;
        public static ErrorHandler ErrorCallback;
        
        public delegate void SuccessHandler();
        public delegate void ErrorHandler(string msg);
        
        public static void init()
        {
            // Android and iPhone get their own folder names; every other platform, including the
            // editor, uses the Web folder when bundle URLs are built on the server.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    _platformPath = ANDROID_PATH;
                    break;

                case RuntimePlatform.IPhonePlayer:
                    _platformPath = IPHONE_PATH;
                    break;

                default:
                    _platformPath = Web_PATH;
                    break;
            }

            bool isConfigedOK = _getBootConfig();

           
            // When the boot config can't be read, init only logs; neither callback is invoked, so
            // the caller is not told.
            if (isConfigedOK)
            {
                _checkNetwork();
            }
            else
            {
                Debug.LogError(">>> Can't find Config/bootConfig!! You need build it first by using Bundle Builder.");
            }
        }


        /// <summary>
        /// Returns false if the bootConfig resource is missing or lacks a server or bundle node.
        /// LocalPath is set and its folder created before that check, so the folder exists even on
        /// failure. Mobile platforms cache under persistentDataPath, which is writable at runtime;
        /// other platforms cache inside dataPath.
        /// </summary>
        private static bool _getBootConfig()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    LocalPath = Application.persistentDataPath + "/" + BUNDLES_PATH;;
                    break;

                default:
                    LocalPath = Application.dataPath + "/" + BUNDLES_PATH;;
                    break;
            }
            if (!Directory.Exists(LocalPath))
            {
                Directory.CreateDirectory(LocalPath);
                Debug.Log("Build the cache folder: \n" + LocalPath);
            }
            UnityEngine.Object configAsset = Resources.Load(CONFIG_PATH + _bootConfigName, typeof(TextAsset));
            if(configAsset != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(configAsset.ToString());
                // Expected shape is a root element with server and bundle children, whose inner
                // text becomes ServerPath and BundleConfigName.
                XmlNode root = doc.SelectSingleNode("root");
                XmlNode serverPathNode = root.SelectSingleNode("server");
                XmlNode bundlePathNode = root.SelectSingleNode("bundle");

                if(serverPathNode == null)
                {
                    Debug.LogError(">>> Can't get Server path!");
                    return false;
                }
                ServerPath = serverPathNode.InnerText;

                //the bundleConfig path
                if(bundlePathNode == null){
                     Debug.LogError(">>> Can't get Bundle Config path!!");
                    return false;
                }
                BundleConfigName = bundlePathNode.InnerText;
                return true;
            }else{
                return false;
            }
            
        }

        private static void _checkNetwork()
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogWarning("Can't access network");
                isOnline = false; 
            } 
            else 
            {
                Debug.Log("Device network is availabled!! ");
                isOnline = true;
            }
            //if local config file not exited, treat it as the first launch, we must allow online it first
            if(!File.Exists(LocalPath + BundleConfigName + BundleManager.XML_EXTENTION))
            {
                isOnline = true;
            }
            BundleManager.CallBack += _allBundlesLoaded;
            BundleManager.init(isOnline, _platformPath);
        }

        private static void _allBundlesLoaded(bool success)
        {
            // Unsubscribing first keeps a later init call from running this handler twice.
            BundleManager.CallBack -= _allBundlesLoaded;
            if(success)
            {
                SuccessCallback();
            }else{
                string msg = "Errors happened when BundleManage initiallized";
                Debug.LogWarning(msg);
                ErrorCallback(msg);
            }
        }

    }
