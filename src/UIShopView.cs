/*
 * Runs the shop screen, whose three content pages are chosen by category buttons. Init subscribes
 * OnTapItem to the UIShopItemView on every child of the three pages and, when store SKU info is
 * already present, writes the store prices into page 1's tiles. A tapped item is routed by ItemId
 * range: 7000–7005 buy through the store only on Android or iPhone, 7006–7012 buy directly with a
 * count of 1, and 7013–7022 open the quantity tip, whose buyDel calls back with the chosen count.
 * Purchase results arrive in BuyItemComplete, which shows an alert and hides the loading view.
 */
using UnityEngine;

public class UIShopVIew : UIBase {
	public GameObject buyTipObject;
    // 购物整个界面的三个界面1,2,3接口 金币 魔法组
	public GameObject content1Object;
	public GameObject content2Object;
	public GameObject content3Object;

    // 购物界面里三个种类的分类按钮（钻石 金币 魔法组）
	public GameObject cateCrystalObject;  // 钻石
	public GameObject cateCoinObject;
	public GameObject cateBoostObject;

    // 购物界面是否连接网络的标志
	public GameObject connectedObject;
	
	void Awake(){
		Init();
	}
	
    /** 初始化购物界面
     */
	public override void Init(){
		base.Init();
		InitCashBar();
		
		titleLab.text = Lang.Get("Shop");
		AddButtonMessage(cateCrystalObject,"OnCategoryCrystalTap");
		AddButtonMessage(cateCoinObject,"OnCategoryCoinTap");
		AddButtonMessage(cateBoostObject,"OnCategoryBoostTap");
		
		int i=0;
		
		i=content1Object.transform.childCount;
		for(int j=0;j<i;j++){
			// Each child must carry a UIShopItemView; otherwise GetComponent returns null and this
			// line throws.
			content1Object.transform.GetChild(j).GetComponent<UIShopItemView>().tapDel += OnTapItem;
		};
		
		i=content2Object.transform.childCount;
		for(int j=0;j<i;j++){
			content2Object.transform.GetChild(j).GetComponent<UIShopItemView>().tapDel += OnTapItem;
		};
		
		i=content3Object.transform.childCount;
		for(int j=0;j<i;j++){
			content3Object.transform.GetChild(j).GetComponent<UIShopItemView>().tapDel += OnTapItem;
		};
		
		// Prices are bound here only if SKU info has already arrived. Otherwise page 1 keeps the
		// prices each item view set from the config.
		if( Global.skuInfo != null )
            BindCashItemPrice();
	}
	
    /** 展示界面
     */
	public override void Open()
	{
		base.Open();
		buyTipObject.SetActive(false);
		// The store is initialized only on Android and iPhone, and other platforms skip it.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			Global.purchase.Init();
			
		MoveIn();
	}
	
    /** 退出界面
     */
	public override void Close()
	{
		base.Close();
		GUIController.Instance.OnShopClose();
	}
	
    /** 设置内容界面
     */
	public void SetContent(int index){
		// All pages are hidden first so that exactly one is visible afterwards. An index outside
		// 1–3 leaves every page hidden.
		content1Object.SetActive(false);
		content2Object.SetActive(false);
		content3Object.SetActive(false);
		
		switch(index){
			case 1:{content1Object.SetActive(true);break;}
			case 2:{content2Object.SetActive(true);break;}
			case 3:{content3Object.SetActive(true);break;}
			default:{break;}
		}
	}
	
	public override void OnCloseTap(){
		base.OnCloseTap();
		MoveOut();
	}
	
	public override void MoveOut(GameObject target){
		base.MoveOut(target);
		if(buyTipObject.activeSelf){
			buyTipObject.SetActive(false);
		}
	}
	
    /**  钻石点击回调
     */
	private void OnCategoryCrystalTap(){
		SetContent(1);
	}
	
    /** 金币点击回调
     */
	private void OnCategoryCoinTap(){
		SetContent(2);
	}
	
    /** 魔法组模式点击回调
     */
	private void OnCategoryBoostTap(){
		SetContent(3);
	}
	
    /** 购物界面界面的ITEM点击回调
     */
	private void OnTapItem(ItemVO vo){
		//Dynamic purchase
		if(vo.ItemId >= 7000 && vo.ItemId <= 7005){
            //点击了金币
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
				// The loading view shown here is hidden again in BuyItemComplete when the purchase
				// reports back. On other platforms a tap in this range does nothing.
				Global.loading.Show();
				Global.purchase.BuyItem(vo, new Purchase.CallBackDelegate(BuyItemComplete));
			}
		}else if(vo.ItemId >= 7006 && vo.ItemId <= 7012){
            //点击了钻石购物
			Global.loading.Show();
			Global.purchase.BuyItemByCash(vo, new Purchase.CallBackDelegate(BuyItemComplete), 1);
		}else if(vo.ItemId >= 7013 && vo.ItemId <= 7022){
            //点击了魔法组购物
			buyTipObject.SetActive(true);
			UIShopBuyTipView ssv = buyTipObject.GetComponent<UIShopBuyTipView>();
			ssv.buyDel = BuyItemMultiple;
			ssv.item = vo;
			ssv.Init();	
		}
	}
	
    /** 魔力组购买回调
	 */
	private void BuyItemMultiple(ItemVO vo,int count){
		Global.purchase.BuyItemByCash(vo, new Purchase.CallBackDelegate(BuyItemComplete), count);
	}
	
    /** 购物返回结果
     */
	private void BuyItemComplete(int state){
		string message = string.Empty;
		switch (state)
		{
		// Each state code maps to alert text. 0 means success and also plays the purchase sound,
		// and any code not listed falls back to the generic failure text.
		case 0:
			message = "Purchase Successful!";
			UnityFactory.Audio("37_Purchase successful");
			break;
		case 101:
			message = "Purchase Failed.";
			break;
		case -102:
			message = "Purchase Error.";
			break;
		case 103:
			message = "Purchase Cancel.";
			break;
		case 104:
			message = "Comsume Error.";
			break;
		case 201:
			message = "Not enough cash, buy some more!";
			break;
		case 301:
			message = "No internet connection! Please check your settings and try again!";
			break;
		default:
			message = "Purchase Failed.";
			break;
		}
		if(!string.IsNullOrEmpty(message))
            GUIController.Instance.OnAlertOpen(message);
			
		Global.loading.Hide();
	}
	
    /** 绑定显示钻石价格
     */
	public void BindCashItemPrice()
	{
		// Marks the shop as connected. Then, for each tile on page 1, it replaces the price label
		// with the price of the first SKU whose productId matches the item's ProductId. Tiles with
		// no match keep their earlier text.
		connectedObject.SetActive(true);
		for( int i=0; i<content1Object.transform.childCount; i++ )
		{
			Transform item = content1Object.transform.GetChild(i);
			ItemVO vo = GameConfig.GetItemById( int.Parse(item.name) );
			foreach( object obj in Global.skuInfo )
			{
				// Every entry in skuInfo must be a GoogleSkuInfo, or this cast throws.
				GoogleSkuInfo info = (GoogleSkuInfo)obj;
                //根据ProductId物品Id号码比较
				if( info.productId == vo.ProductId )
				{
					item.FindChild("Item/Count").GetComponent<UILabel>().text = info.price;
					break;
				}
			}
		}
	}
}
