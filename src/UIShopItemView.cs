/*
 * Binds one shop tile to the item whose id is the GameObject's name. It shows the item's price,
 * with a $ prefix for dollar items, fills the Number label when that child exists, and forwards a
 * tap on the Item child to tapDel with that item.
 */
using UnityEngine;

public class UIShopItemView : UIBase {
	public OnTapDelegate tapDel;
	
	private ItemVO vo;
	
	private UILabel priceLab;
	private UILabel numberLab;
	
	void Awake(){
		Init();
	}
	
    /** 初始化View界面
     */
	public override void Init(){
		coverLayer = false;
		// int.Parse throws if the object name is not an integer id.
		vo = GameConfig.GetItemById(int.Parse(gameObject.name));
		
		priceLab = transform.FindChild("Item/Count").GetComponent<UILabel>();
		
        //判断时候还有数量界面没有的 UILabel组件
		if(transform.FindChild("Item/Number")){
			numberLab = transform.FindChild("Item/Number").GetComponent<UILabel>();
			numberLab.text = "x "+ vo.Name; 
		}		
		
        //美元设置
		if(vo.CostType == CostType.DOLLAR){
			priceLab.text = "$ " + vo.Cost;
		}else{
			priceLab.text = vo.Cost.ToString();
		}
		AddButtonMessage(transform.FindChild("Item").gameObject,"OnItemTap");
	}
	
    /** 购买道具点击的回调函数
     */
	private void OnItemTap(){
		if(tapDel!=null)
			tapDel(vo);
	}
	
	public delegate void OnTapDelegate(ItemVO vo);
}
