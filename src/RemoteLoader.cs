/*
 * Wraps one WWW download in a MonoBehaviour that getLoader creates on its own GameObject. load
 * stores the URL and type and starts two coroutines. One waits for the download and passes the
 * result, converted by AssetType, to SuccessCallback, or an error string to ErrorCallback. The
 * other reports an error if nothing has arrived after five seconds. With autoRecycle on, the
 * loader destroys itself after reporting; with it off, the caller reuses it and calls destroy.
 */
using UnityEngine;
using System.Collections;

public class RemoteLoader : MonoBehaviour
{
    
    public enum AssetType { Bundle, Audio, Text, Bytes };

    public delegate void SuccessHandle(System.Object loadedContent);
    public delegate void ErrorHandler(string msg);

    public SuccessHandle SuccessCallback;
    public ErrorHandler ErrorCallback;

    private System.Object _loadedContent;
    private string _url;
    private AssetType _type;
    private WWW _net;
    public bool autoRecycle = true;

    private float _timeoutLimit = 5f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region ------------proterties------------
    /// <summary>
    /// These accessors read the most recent download and return null, or 0 for progress, before the
    /// first load.
    /// </summary>
    public byte[] bytes
    {
        get
        {
            if (_net != null)
            {
                return _net.bytes;
            }
            return null;
        }
    }

    public string text
    {
        get
        {
            if (_net != null)
            {
                return _net.text;
            }
            return null;
        }
    }

    public AssetBundle assetBundle
    {
        get
        {
            if (_net != null)
            {
                return _net.assetBundle;
            }
            return null;
        }
    }

    public float progress
    {
        get
        {
           if(_net!=null)
           {
                return _net.progress;
           }
           return 0;
        }
    }

    #endregion
    #region ------------static funcs------------
    public static RemoteLoader getLoader()
    {
        return getLoader(typeof(RemoteLoader).Name);
    }
    /// <summary>
    /// Every call creates a new GameObject with the given name; names need not be unique.
    /// </summary>
    public static RemoteLoader getLoader(string name)
    {
        GameObject gObj = new GameObject(name);
        return gObj.AddComponent(typeof(RemoteLoader)) as RemoteLoader;
    }
    #endregion

    #region ------------public funcs------------

    public void load(string url)
    {
        load(url, AssetType.Bundle);
    }

    /// <summary>
    /// Both coroutines are started by string name so that stop can cancel them by the same names.
    /// </summary>
    public void load(string url, AssetType type)
    {

        _url = url;
        _type = type;

        
        StartCoroutine("_onLoading");
        StartCoroutine("_checkTimeout");
    }

    public void stop()
    {
        StopCoroutine("_onLoading");
        StopCoroutine("_checkTimeout");
    }

    /// <summary>
    /// Callbacks are cleared first so nothing is reported afterwards; Unity removes the GameObject
    /// itself at the end of the frame.
    /// </summary>
    public void destroy()
    {
        ErrorCallback = null;
        SuccessCallback = null;
        stop();
        Destroy(gameObject);
    }

    #endregion

    #region ------------private funcs------------

    IEnumerator _onLoading()
    {
        _net = new WWW(_url);
        yield return _net;
        stop();
        // Success means isDone with a null error; the delivered object then depends on _type, so
        // Text gives the string and Bytes the raw array.
        if (_net.isDone && _net.error == null)
        {
            switch (_type)
            {
                case AssetType.Bundle:
                    _loadedContent = _net.assetBundle;
                     break;

                case AssetType.Text:
                    _loadedContent = _net.text;
                    break;

                case AssetType.Audio:
                    _loadedContent = _net.audioClip;
                    break;

                case AssetType.Bytes:
                    _loadedContent = _net.bytes;
                    break;
                
            }
            SuccessCallback(_loadedContent);
        }
        else
        {

            // This default message covers a download that ends without an error string.
            string msg = "Loader's 'isDone' is false";
            if (_net.error != null)
            {
                msg = _net.error.ToString();
            }
            ErrorCallback(msg);
        }

        if (autoRecycle)
        {
            destroy();
        }
    }

    /// <summary>
    /// A download counts as timed out only if its progress is still 0 after _timeoutLimit seconds;
    /// a slow download that has begun is left to finish.
    /// </summary>
    private IEnumerator _checkTimeout()
    {
        yield return new WaitForSeconds(_timeoutLimit);
        if (_net.progress == 0)
        {
            stop();
            string msg = "Load item timeout: " + _url;
            ErrorCallback(msg);
            if (autoRecycle)
            {
                destroy();
            }
        }
    }
    #endregion



}
