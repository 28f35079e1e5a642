/*
 * Hands out assets by name and type and caches each one found, so later requests return the same
 * object. A request checks the per-type pool first, then loads the asset from Resources or from an
 * asset bundle. For a bundle request, the config XML given to init maps the asset to a bundle
 * name, and BundleManager supplies the loaded bundle. init must run before any bundle request,
 * since that lookup reads the config.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class ResManager
    {
        private static XmlDocument _configXML;

        /// <summary>
        /// Nested tables: the outer one maps a type's short name such as "GameObject" to an inner
        /// table that maps asset name to object.
        /// </summary>
        private static Hashtable _prototypePool = new Hashtable();
        public static void init(XmlDocument doc)
        {
            _configXML = doc;
        }

        public static UnityEngine.Object getObject(string name){
            return getObject(name, false, typeof(GameObject));
        }

        public static UnityEngine.Object getObject(string name, Type type)
        {
            return getObject(name, false, type);
        }

        public static UnityEngine.Object getObject(string name, bool isUsingBundle)
        {
            return getObject(name, isUsingBundle, typeof(GameObject));
        }

        /// <summary>
        /// A null result is not cached, so a missing asset is searched for again on every call. The
        /// pool is checked before isUsingBundle, so an asset first loaded from Resources is
        /// returned even when a bundle copy is asked for later.
        /// </summary>
        public static UnityEngine.Object getObject(string name, bool isUsingBundle, Type type)
        {
            UnityEngine.Object item = _getPoolObject(name, type);
            if (item != null)
            {
                return item;
            }

            if (isUsingBundle)
            {
                AssetBundle bundle = _getAssetsBundle(name, type.Name);
                if(bundle == null)
                {
                    Debug.Log("bundle["+name+"] is null");
                    return null;
                }
                item = _getBundleObject(name, bundle, type);
            }
            else
            {
                item = _getLocalObject(name, type);
            }

            if (item != null)
            {
                _addPoolObject(name, item, type);
                return item;
            }
            Debug.LogWarning(">>> Can't find Object by name: " + name);
            return null;
        }

        /// <summary>
        /// Only drops the references; unlike clearSingleObject, it does not Destroy the cached
        /// objects.
        /// </summary>
        public static void clearAll(){
            _prototypePool.Clear();
        }

        public static void clearSingleObject(string name, Type type){
            _removePoolObject(name, type);
        }



        #region --------pool--------

        private static UnityEngine.Object _getPoolObject(string name, Type type)
        {
            Hashtable pool = _prototypePool[type.Name] as Hashtable;
            if (pool==null)
            {
                return null;
            }
            else return pool[name] as UnityEngine.Object;
        }
        private static void _addPoolObject(string name, UnityEngine.Object obj, Type type)
        {
            Hashtable pool = _prototypePool[type.Name] as Hashtable;
            if (pool == null)
            {
                pool = new Hashtable();
                _prototypePool[type.Name] = pool;
            }
            pool[name] = obj;
        }
        /// <summary>
        /// Destroys the cached object as well as removing it, so a caller still holding the
        /// reference from getObject now holds a destroyed object.
        /// </summary>
        private static void _removePoolObject(string name, Type type)
        {
            UnityEngine.Object obj = _getPoolObject(name, type);
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
                Hashtable pool = _prototypePool[type.Name] as Hashtable;
                pool.Remove(name);
            }
        }

        #endregion


        #region ------local------
        private static UnityEngine.Object _getLocalObject(string name, Type type)
        {
            return Resources.Load(name, type);
        }
        #endregion



        #region -------bundle--------
        private static UnityEngine.Object _getBundleObject(string name, AssetBundle bundle, Type type)
        {
            return bundle.Load(name, type);
        }

        private static AssetBundle _getAssetsBundle(string itemName, string type)
        {
            string bundleName = _getBundleNameByAsset(itemName, type);
            if(bundleName == null) return null;
            // Returns null if that bundle is not in BundleManager's library.
            return BundleManager.getBundle(bundleName);
        }

        private static string _getBundleNameByAsset(string name, string type)
        {
            XmlNode item = _configXML.DocumentElement.SelectSingleNode("/root/"+type+"/item[@name='" + name + "']");
            if (item == null)
            {
                Debug.LogWarning("Can't find Asset from config: " + name);
                return null;
            }
            return item.Attributes["bundle"].Value;
        }
        #endregion
    }
