/*
 * Static helpers that load prefabs through ResourceLoader and place them as slot icons, items,
 * effects and particles, forward sound requests to AudioController, and save or load the player's
 * UserVO as JSON. SaveData snapshots the coins and items on the pusher into Global.UserData before
 * serializing it, and LoadData replaces Global.UserData with the parsed file or a new UserVO.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UnityFactory : UBehaviour
{

	public static GameObject CreateSlotAnimation(GameObject parent)
	{
		GameObject animationGo = ResourceLoader.Instance.Get("Model/SlotAnim");
		animationGo.transform.parent = parent.transform;
		animationGo.transform.localPosition = new Vector3(0, 0.06f, -0.2f);
		animationGo.transform.localRotation = Quaternion.Euler(new Vector3(25f, 0f, 0f));
		animationGo.SetActive(false);
		return animationGo;
	}
	
	public static GameObject CreateSlotItem(int slotId, GameObject parent)
	{
		GameObject go = ResourceLoader.Instance.Get("Model/SlotItem");
		go.GetComponent<tk2dSprite>().SetSprite(slotId.ToString());
		go.name = slotId.ToString();
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0, 0.06f, -0.2f);
		go.transform.localRotation = Quaternion.Euler(new Vector3(25f, 0f, 0f));
		// Shrinks the item to 55% of the loaded prefab's scale.
		go.transform.localScale *= 0.55f;
		return go;
	}
	
	public static bool SaveData(IList<CoinView> coins, IList<ItemView> collections)
	{
		bool success = false;
		Global.UserData.userPusherCoins = new List<PusherCoinVO>();
		// Adds this session's Time.time to the earlier total and rounds; for example 100 + 12.6
		// gives 113.
		Global.UserData.totalOnlineTime = Convert.ToInt32(Global.UserData.lastTotalOnlineTime + Time.time);
		foreach (CoinView view in coins) {
			if (view != null) {
				
				PusherCoinVO coin = new PusherCoinVO();
				// Rounds through a two-decimal string; for example 1.2345 becomes "1.23" and then
				// 1.23.
				coin.p_x = double.Parse(view.transform.position.x.ToString("0.00"));
				coin.p_y = double.Parse(view.transform.position.y.ToString("0.00"));
				coin.p_z = double.Parse(view.transform.position.z.ToString("0.00"));
				coin.r_x = double.Parse(view.transform.rotation.eulerAngles.x.ToString("0.00"));
				coin.r_y = double.Parse(view.transform.rotation.eulerAngles.y.ToString("0.00"));
				coin.r_z = double.Parse(view.transform.rotation.eulerAngles.z.ToString("0.00"));
				
				Global.UserData.userPusherCoins.Add(coin);
			}
		}

		Global.UserData.userPusherItems = new List<PusherItemVO>();
		foreach (ItemView view in collections) {
			if (view != null) {
				
				PusherItemVO item = new PusherItemVO();
				item.id = view.itemId;
				item.p_x = double.Parse(view.transform.position.x.ToString("0.00"));
				item.p_y = double.Parse(view.transform.position.y.ToString("0.00"));
				item.p_z = double.Parse(view.transform.position.z.ToString("0.00"));
				item.r_x = double.Parse(view.transform.rotation.eulerAngles.x.ToString("0.00"));
				item.r_y = double.Parse(view.transform.rotation.eulerAngles.y.ToString("0.00"));
				item.r_z = double.Parse(view.transform.rotation.eulerAngles.z.ToString("0.00"));
				
				Global.UserData.userPusherItems.Add(item);
			}
		}

		string jsonString = JsonMapper.ToJson(Global.UserData);
		// 生成加密
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			jsonString = Crypto3DES.Encrypt3DES(jsonString);
		}
		UFile.SaveJsonFile("User", jsonString);
		// The result is always true once the file call returns.
		success = true;
		return success;
	}

	public static void LoadData()
	{
		string jsonString = UFile.ReadJsonFile("User");
		// Decryption is tried only for non-empty text that doesn't contain UTools.GetGuid(); if it
		// throws, the message is logged and the undecrypted text goes on to parsing.
		if (!string.IsNullOrEmpty(jsonString) && !jsonString.Contains(UTools.GetGuid())) {
			// 解密
			try {
				if (Application.platform != RuntimePlatform.IPhonePlayer) {
					jsonString = Crypto3DES.Decrypt3DES(jsonString);
				}
			} catch (Exception ex) {
				UFile.Log(ex.Message);
			}
		}
		if (!string.IsNullOrEmpty(jsonString)) {
			try {
				Global.UserData = JsonMapper.ToObject<UserVO>(jsonString);
			} catch (Exception ex) {
				UFile.Log(ex.Message);
				Global.UserData = new UserVO();
			}
			// Loaded data is stamped with the current game version; a missing or empty file also
			// gives a fresh UserVO.
			Global.UserData.userVersion = Global.gameVersion;
		} else {
			Global.UserData = new UserVO();
		}
	}

	public static GameObject CreateEffect(string name)
	{
		GameObject effect = ResourceLoader.Instance.Get("Effect/" + name, true);
		EffectView view = effect.GetComponent<EffectView>();
		if (view != null) {
			view.Show();
		}
		return effect;
	}
	
	public static GameObject CreateItem(int id)
	{
		return CreateItem(id, false);
	}
	
	public static GameObject Create2DItem(int id)
	{
		GameObject go = ResourceLoader.Instance.Get("Model/Item2D");
		go.name = id.ToString();
		go.GetComponent<tk2dSprite>().SetSprite(id.ToString());
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// is3D picks the Item/ or Item2D/ prefab folder; the physics setup below runs only when
	/// useRigidbody is set.
	/// </summary>
	public static GameObject CreateItem(int id, bool useRigidbody, bool is3D = true)
	{
		string folderName = is3D ? "Item/" : "Item2D/";
			
		GameObject go = ResourceLoader.Instance.Get(folderName + id.ToString());
		go.transform.localPosition = Vector3.zero;
		
		if (useRigidbody){
			// A BoxCollider with an instantiated Collection physic material is added only when the
			// prefab has neither a box nor a mesh collider.
			if (go.GetComponent<BoxCollider>() == null && go.GetComponent<MeshCollider>() == null) {
				go.AddComponent<BoxCollider>();
				go.collider.material = Instantiate(Resources.Load("Physic Materials/Collection")) as PhysicMaterial;
			}
			Rigidbody rigidbody = go.AddComponent<Rigidbody>();
			rigidbody.useGravity = true;
			go.tag = "item";
			
			// Ids 3000 to 3035 that have no child yet get a CoinEffect child at their origin.
			if (id >= 3000 && id <= 3035 && go.transform.childCount == 0)
			{
				GameObject effect = CreateEffect("CoinEffect");
				effect.transform.parent = go.transform;
				effect.transform.localPosition =  Vector3.zero;
			}
		}
		return go;
	}

	public static void Loading()
	{
		// Creates the loading view once and keeps it in Global.loading.
		if (Global.loading == null) {
			Global.loading = UIGameRoot.Add("UI/UILoading").GetComponent<LoadingView>();
		}
	}

	public static void Audio(string audioName)
	{
		AudioController.Instance.AddSound(audioName);
	}

	public static void Audio(string audioName, float delay)
	{
		AudioController.Instance.AddSound(audioName, delay);
	}

	public static GameObject Particle(string name, Transform parent, Vector3 localPosition)
	{
		GameObject particleGo = ResourceLoader.Instance.Get("Particle/" + name);
		if (particleGo != null)
		{
			// The particle is detached from any parent; a zero offset leaves its position as
			// loaded, otherwise it goes to the offset itself or to the parent's position plus the
			// offset.
			particleGo.transform.parent = null;
			if (localPosition != Vector3.zero) {
				if (parent == null) {
					particleGo.transform.position = localPosition;
				} else {
					particleGo.transform.position = parent.transform.position + localPosition;
				}
			}
		}

		return particleGo;
	}
	

}
