/*
 * Loads EN.xml from the platform's language folder into static fields when ChangeLang runs; Get
 * returns its argument unchanged.
 */
using UnityEngine;
using System.Xml;

public static class Lang
{
	private static XmlDocument xmlDoc;
	private static XmlNode root;
	
	private static void GetRoot()
	{
		xmlDoc = new XmlDocument();
		string langPath = string.Empty;
		// Phones read from persistentDataPath, other platforms from dataPath, both under
		// /File/Lang/.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			langPath = Application.persistentDataPath + "/File/Lang/";
		}else{
			langPath = Application.dataPath + "/File/Lang/";
		}
		xmlDoc.Load(langPath + "EN.xml");
		root = xmlDoc.SelectSingleNode("root");
	}
	
	public static void ChangeLang(){
		GetRoot();
	}

	public static string Get(string name){
		return name;
	}
}
