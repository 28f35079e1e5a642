/*
 * Loads every asset bundle named in the bundle config XML and keeps each one by name for
 * getBundle. In online mode it fetches the config from the server and compares each bundle's md5
 * with the cached config, downloading only changed or missing bundles and reading the rest from
 * the cache. In offline mode, or after a failed config download, it reads the cached config (or
 * the embedded copy) and loads every bundle from the cache. Bundles load one at a time through a
 * single reused RemoteLoader, each success starting the next. When the list is done the config is
 * saved, ResManager is initialised and CallBack(true) fires, while any load error ends the chain
 * with CallBack(false).
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using UnityEngine;

public class BundleManager
    {

        public delegate void EventHandler(bool success);

        public const string BUNDLE_EXTENTION = ".unity3d";
        public const string XML_EXTENTION = ".xml";

        public static EventHandler CallBack;
        private static string _bundleConfigName;
        private static XmlDocument _configXML;
        private static string _serverPath;
        private static string _localPath;
        private static string _platfomPath;

        private static Hashtable[] _loadList;
        private static int _loadP;
        private static int _loadMax;

        private static Hashtable _curLoadInfo;

        private static RemoteLoader _bLoader;

        private static Hashtable _bunldesLib;

        public static bool isReady = false;

        /// <summary>
        /// Takes its paths from BootManager's static fields, so BootManager must fill them first;
        /// pfPath is only used to build server download URLs.
        /// </summary>
        public static void init( bool isOnline = true, string pfPath=null )
        {   
            _platfomPath = pfPath;
            _bundleConfigName = BootManager.BundleConfigName;
            _serverPath = BootManager.ServerPath;
            _localPath = BootManager.LocalPath;
            
            if(isOnline)
            {
                _loadRemoteBundleConfig();
            }else{
                _loadLoacalBundleConifg();
            }
            
        }
        

        /// <summary>
        /// _bunldesLib only exists after _startLoadBundles has run, so calling this earlier throws;
        /// an unknown name yields null.
        /// </summary>
        public static AssetBundle getBundle(string name)
        {
            AssetBundle bundle = _bunldesLib[name] as AssetBundle;
            return bundle;
        }
        
        #region ------funcs------

        //------------load bundle config------
        private static void _loadLoacalBundleConifg()
        {
            Debug.Log("=====> Read local config");
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string configPath = _localPath + _bundleConfigName + XML_EXTENTION;
            // If the cached config can't be read, the copy embedded in Resources is parsed and
            // written to the cache path so the next offline start finds it. If there is no
            // embedded copy either, init fails.
            try{
                doc.Load(configPath);
            }catch(Exception ex){
                Debug.LogWarning(ex);
                 Debug.Log("Try to load embed bundleConfig data");
                 UnityEngine.Object embedded = Resources.Load(BootManager.CONFIG_PATH + _bundleConfigName);
                 if(embedded == null){
                    _initFailed();
                    return;
                 }
                 string data = embedded.ToString();
                doc.LoadXml(data);
                doc.Save(configPath);
            }
            
            _configXML = doc;
            _buildLoadListWithAll(doc, "file:///"+_localPath);
            _startLoadBundles();
        }

        private static void _loadRemoteBundleConfig()
        {
            // The config URL has no platform folder; only the bundle URLs include it.
            string url = _serverPath + _bundleConfigName + XML_EXTENTION;

            RemoteLoader loader = RemoteLoader.getLoader("BundleConfigLoader");
            loader.SuccessCallback = _ServerConfigLoaded;
            loader.ErrorCallback = _loadRemoteConfigError;
            loader.load(url, RemoteLoader.AssetType.Text);
        }

        private static void _loadRemoteConfigError(string msg)
        {
            Debug.Log("Can't get the remote config!! \n>>>> Change to offLine mode...");
            Debug.LogWarning(msg);
            // Falling back also clears BootManager.isOnline so other code sees offline mode.
            BootManager.isOnline = false;
            _loadLoacalBundleConifg();
        }

        private static void _ServerConfigLoaded(System.Object data)
        {
            string dataStr = data.ToString();
            XmlDocument newdoc = new XmlDocument();
            newdoc.XmlResolver = null;
            newdoc.LoadXml(dataStr);


            string path = _localPath + _bundleConfigName + XML_EXTENTION;
            // On a first online run there is no cached config, so every bundle is downloaded and
            // marked new so that it gets cached.
            if(File.Exists(path))
            {
                XmlDocument olddoc = new XmlDocument();
                olddoc.XmlResolver = null;
                olddoc.Load(path);
                _buildLoadListByDiff(olddoc, newdoc);
            }else{
                _buildLoadListWithAll(newdoc, _serverPath + _platfomPath, "true");
            }

            _configXML = newdoc;
            // The new config is saved only once every bundle has loaded (_bundlesinitOver), so a
            // failed download is fetched again on the next start.
            _startLoadBundles();
        }

        /// <summary>
        /// A bundle is downloaded and marked new when the cached config has no entry of that name,
        /// its md5 differs, or its cached file is missing; otherwise it is read from the cache.
        /// Bundles listed only in the cached config are left out, and the order follows the remote
        /// config.
        /// </summary>
        private static void _buildLoadListByDiff(XmlDocument localXML, XmlDocument remoteXML)
        {

            ArrayList tmp = new ArrayList();

            XmlNodeList bundleNodeList = remoteXML.DocumentElement.SelectNodes("bundle");
            int n = 0;
            int c = bundleNodeList.Count;
            for (; n < c; n++)
            {
                string name = bundleNodeList[n].Attributes["name"].Value;
                string md5 = bundleNodeList[n].Attributes["md5"].Value;

                XmlNode node = localXML.DocumentElement.SelectSingleNode("bundle[@name='" + name + "']");

                Hashtable info = new Hashtable();
                info["name"] = name;
                string localpath = _localPath + name + BUNDLE_EXTENTION;
                if (node == null || !node.Attributes["md5"].Value.Equals(md5) || !File.Exists(localpath))
                {
                    info["path"] = _serverPath + _platfomPath + name + BUNDLE_EXTENTION;
                    info["isNew"] = "true";
                    Debug.Log("New bundle: " + name);
                }
                else
                {
                    info["path"] = "file:///" + _localPath + name + BUNDLE_EXTENTION;
                }
                tmp.Add(info);
            }

            // The ArrayList is copied into a fixed array because _loadBundle indexes _loadList by
            // position.
            n = 0;
            c = tmp.Count;
            _loadList = new Hashtable[c];
            for (; n < c; n++)
            {
                _loadList[n] = tmp[n] as Hashtable;
            }
            tmp = null;

        }
        
        /// <summary>
        /// isNew is stored as the string "true" or as null, matching the string comparison in
        /// _bundleLoaded.
        /// </summary>
        private static void _buildLoadListWithAll(XmlDocument config, string path, string isNew = null)
        {
            XmlNodeList bundleNodesList = config.SelectNodes("/root/bundle");

            //build the load schedule list
            int n = bundleNodesList.Count;
            _loadList = new Hashtable[n];
            for (int i = 0; i < n; i++)
            {
                string bName = bundleNodesList[i].Attributes["name"].Value;
                Hashtable info = new Hashtable();
                info["name"] = bName;
                info["path"] = path + bName + BUNDLE_EXTENTION;
                info["isNew"] = isNew;
                _loadList[i] = info;
            }
        }
        
        /// <summary>
        /// Resets the library and the cursor. autoRecycle is turned off so the one loader survives
        /// each finished download and is reused for the next bundle; _bundlesinitOver or
        /// _initFailed destroys it.
        /// </summary>
        private static void _startLoadBundles()
        {
            _bunldesLib = new Hashtable();
            _loadP = 0;
            _loadMax = _loadList.Length;

            _bLoader = RemoteLoader.getLoader("BundleLoader");
            _bLoader.autoRecycle = false;
            _bLoader.SuccessCallback = _bundleLoaded;
            _bLoader.ErrorCallback = _LoadError;

            _loadBundle();

        }

        /// <summary>
        /// _curLoadInfo is set before the load starts so _bundleLoaded knows which bundle arrived.
        /// With three bundles, loads run at _loadP 0, 1 and 2, and the fourth call, at _loadP = 3,
        /// finishes. An empty list finishes at once.
        /// </summary>
        private static void _loadBundle()
        {
            if (_loadP < _loadMax)
            {
                _curLoadInfo = _loadList[_loadP];
                string path = _curLoadInfo["path"] as String;
                _bLoader.load(path, RemoteLoader.AssetType.Bundle);
                _loadP++;
            }
            else
            {
                _bundlesinitOver();
            }
        }

        private static void _bundleLoaded(System.Object data)
        {
            string bundleName = _curLoadInfo["name"] as string;
            string isNew = _curLoadInfo["isNew"] as string;

            // The bundle is stored under its name before any write, so even a failed write leaves
            // it usable this session.
            _bunldesLib[bundleName] = data;
            if (isNew == "true")
            {
                //save to local

                //1.create file handler
                string localpath = _localPath + bundleName + BUNDLE_EXTENTION;
                // The raw bytes come from the loader's current download and are read before
                // _loadBundle below starts the next download on the same loader.
                byte[] bytesData = _bLoader.bytes;
                // The write is refused if the resolved path lands outside the cache folder, as it
                // would for a bundle name containing "../".
                if (!_isInsideLocalPath(localpath))
                {
                    Debug.LogError("Write file failed! Path is outside the cache folder: " + localpath);
                }
                else if (bytesData != null)
                {
                    FileStream file = new FileStream(localpath, FileMode.Create, FileAccess.Write);

                    // 2：写入文件并关闭内存流
                    file.Write(bytesData, 0, bytesData.Length);
                    file.Close();
                    Debug.Log("Write file to: \n" + localpath);
                }
                else
                {
                    Debug.LogError("Write file failed! : " + localpath);
                }
            }
            else
            {
                Debug.Log(">>> Using local bundle, read data from memory: \n" + _curLoadInfo["path"]);
            }
            _loadBundle();
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the candidate to begin with the cache
        /// root plus one separator. That trailing separator keeps a sibling such as "Bundles2/x"
        /// from matching a root of "Bundles". The comparison is ordinal, so case differences count.
        /// </summary>
        private static bool _isInsideLocalPath(string path)
        {
            string root = Path.GetFullPath(_localPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// The loader's callbacks are cleared before it is destroyed. ResManager gets the same
        /// config document that was just saved, so its asset-to-bundle lookups match the bundles
        /// now in the library.
        /// </summary>
        private static void _bundlesinitOver()
        {
            _bLoader.SuccessCallback = null;
            _bLoader.ErrorCallback = null;
            _bLoader.destroy();
            _bLoader = null;
            _configXML.Save(_localPath + _bundleConfigName + XML_EXTENTION);

            ResManager.init(_configXML);

            CallBack(true);
        }

        /// <summary>
        /// Reached both when no embedded config exists, when no loader has been created yet, and
        /// after a bundle load error.
        /// </summary>
        private static void _initFailed()
        {
            if(_bLoader!=null){
                _bLoader.destroy();
                _bLoader = null;
            }
            CallBack(false);
        }


        /// <summary>
        /// Unhooks and logs, then aborts the whole chain: one failed bundle fails initialisation,
        /// and the bundles loaded so far stay in the library.
        /// </summary>
        private static void _LoadError(string msg)
        {
            if (_bLoader != null)
            {
                _bLoader.ErrorCallback -= _LoadError;
                Debug.LogWarning("Loader load error:\n" + msg);
            }
            
            _initFailed();
        }

        #endregion


    }
