/*
 * Runs the in-game shop: shows the gold count, switches between the goods and charge views, buys
 * boosts with gold, and starts WeChat payments. StartPay records the transaction and asks the
 * server for a third-party payment order. WeChatPay builds a signed request from order info and
 * hands it to the Android plugin.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using YYM;

public class ShopPanel : MonoBehaviour {
	private const string appid = "YOUR_WECHAT_APP_ID";
	private const string partnerID = "YOUR_WECHAT_PARTNER_ID";
	private const string package = "Sign=WXPay";
	private const string apiKey = "YOUR_WECHAT_API_KEY";
	/// <summary>
	/// Set by StartPay to the item name, "$" and the price, e.g. "wechatpay3$30".
	/// </summary>
	public static string latestGooglePurchase;
	/// <summary>
	/// Each time the panel is enabled, the coin label is refreshed and the goods view is opened.
	/// </summary>
	void OnEnable(){
		SetCoin();
		ShowCharge(true);
	}

	public void ShowHelp(GameObject help){
		help.SetActive(!help.activeInHierarchy);
		if(!help.activeInHierarchy)
			MyAnalystics.TrackUserOperation("ShowHelp");
	}

	public void BuyBoost(UILabel itemPrice){
		// The label text is the price and the label name is the boost id. If the price is above
		// the gold balance, a popup opens the charge view; otherwise the request is sent and the
		// gold spent is tracked as a negative amount.
		int price = int.Parse(itemPrice.text);
		if(price>DataEnvironment.m_instance.Summoner.GoldCoin){
			MyAnalystics.TrackUserOperation("OutofMoneyForItem_"+itemPrice.name);
			GlobalManage.m_globaManage.m_uiModule.ShowPopInfo(I2.Loc.ScriptLocalization.NOMONEY, delegate {
				ShowCharge();
			});
			return;
		}else{
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CLIENT_BUY_BOOST_REQ (itemPrice.name), true);
			MyAnalystics.TrackUserOperation("BuyBoost_"+itemPrice.name);
			MyAnalystics.GoldCoinTrack("boost"+itemPrice.name, -price);
		}

	}

	public void ShowStartMenu(){
		// From the charge view this goes back to goods; from goods it switches to the start menu.
		if(transform.Find("charge").gameObject.activeInHierarchy){
			ShowCharge(true);
		}else{
			MyAnalystics.TrackUserOperation("BackToMM");
			GlobalManage.m_globaManage.m_uiModule.SwitchPanel("StartMenu",true);
		}
	}

	public static string RandomString(int length)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
		var charArray = new char[length];
		for(int i=0; i<length; i++)
		{
			// Range with int arguments excludes the upper bound, so every index 0..35 can be
			// drawn; length 0 gives an empty string.
			charArray[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
		}
		return new string(charArray);
	}

	public static int GetEpochTimeStampNow()
	{
		// Whole seconds since the Unix epoch in UTC, truncated to int.
		var epoc = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		return epoc;
	}


	public void ShowCharge( bool onStart = false){
		// Exactly one of the two views is visible: onStart true shows goods, false shows charge.
		transform.Find("goods").gameObject.SetActive(onStart);
		transform.Find("charge").gameObject.SetActive(!onStart);
		if(!onStart){
			MyAnalystics.TrackUserOperation("ShowCharge");
		}else{
			MyAnalystics.TrackUserOperation("GoShopping");
		}

	}

	public void StartPay(GameObject btn){
		MyAnalystics.TrackUserOperation("InitPay_Item_"+btn.name);
		int boost =0;
		int baseItem = 27;
		// The button name must parse as an int; name "2" sends 36 and 36*10+2 = 362.
		boost = int.Parse(btn.name);
		baseItem = 36;
		string name = "wechatpay"+btn.name;
		decimal price = (decimal)btn.GetComponent<PayButton>().CNY;
		MyAnalystics.InitTransaction(name,price,"CNY");
		latestGooglePurchase = name + "$"+price;
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CLIENT_QUERY_THIRD_PAY_REQ (baseItem, baseItem * 10 + boost),true);
	}

	public void SetCoin(){
		transform.Find("coins/num").GetComponent<UILabel>().text = DataEnvironment.m_instance.Summoner.GoldCoin+"";
	}

	public void WeChatPay(string orderInfo)
	{
		GameConfig.Log(orderInfo);

		var req = new WeChatPayReqParams(
			appid,
			partnerID,
			orderInfo,
			package,
			WeChatPayPluginScript.RandomString(32),
			WeChatPayPluginScript.GetEpochTimeStampNow().ToString()
			);
		
		// The sign is computed after every other field is set and before Pay reads them.
		req.sign = WeChatPayPluginScript.GenSign<WeChatPayReqParams>(req,apiKey);
		
		this.Pay(req.prepayid, req.partnerid, req.noncestr, req.timestamp, req.sign);
	}

	public void Pay (string prepayID, string partnerID, string randomString, string timeStamp, string Sign)
	{
		// The plugin takes the partner id first and the prepay id second, the reverse of this
		// method's parameters.
		WeChatPayPluginAndroid.Pay (partnerID,prepayID,randomString,timeStamp,Sign); 
	}
}
