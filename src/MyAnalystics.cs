/*
 * Sends custom events and transactions to Unity Analytics under fixed event names. GoldCoinTrack
 * and RewardedVideo each send one event holding a single key-value pair. TrackUserOperation
 * records a numbered sequence of steps for new accounts only, using a static counter shared by all
 * its calls. The transaction methods pass their arguments on to Analytics.Transaction.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MyAnalystics
{
	public const string op_GotSkillPointAndShowSkillPoints = "GotSkillPointAndShowSkillPoints";

	public const string op_ReviveManaully = "ReviveManaully";

	public const string op_LeaveGameToMM = "LeaveGameToMM";

	public const string op_ShareTeamCode = "ShareTeamCode";

	public const string op_InputTeamCode = "InputTeamCode";

	public static string op_StartReconnect = "StartReconnect";

	public static string op_Reconnected = "Reconnected";

	public const string op_CloseHelp = "CloseHelp";

	public const string op_ShowHelp = "ShowHelp";

	public const string op_OutofMoneyForItem_ = "OutofMoneyForItem_";

	public const string op_BuyBoost_ = "BuyBoost_";

	public static string op_ExitGame = "ExitGame";

	public const string op_BackToMM = "BackToMM";

	public const string op_ShowCharge = "ShowCharge";

	public const string op_InitPay_Item_ = "InitPay_Item_";

	public const string op_ServerClose = "ServerClose";

	public const string op_ServerBusy = "ServerBusy";

	public const string op_TeamCodeIllegal = "TeamCodeIllegal";

	public const string op_StartBattle = "StartBattle";

	public const string op_showNationScroll = "showNationScroll";

	public const string op_SetNation = "SetNation";

	public const string op_Receive500coins = "Receive500coins";

	public const string op_GoShopping = "GoShopping";

	public const string op_RequestRewardVideo = "RequestRewardVideo";

	public const string op_freeCoinPanelClose = "freeCoinPanelClose";

	public const string op_freeCoinPanelOpen = "freeCoinPanelOpen";

	public const string op_RequestHourFreeCoin = "RequestHourFreeCoin";

	public const string op_chargeSuccess = "chargeSuccess";

	public const string op_hourCoinSuccess = "hourCoinSuccess";

	public const string op_videoCoinSuccess = "videoCoinSuccess";

	public const string op_hourCoinFail = "hourCoinFail";

	public const string op_ShowAskedLogin = "ShowAskedLogin";

	public const string op_KillOtherPlayer = "KillOtherPlayer";

	public const string op_Dead = "Dead";

	public const string op_Up_point_ = "Up_point_";

	public const string op_LevelUp = "LevelUp";

	public const string op_ShowUpTank = "ShowUpTank";

	public const string op_UpTank_ = "UpTank_";

	public const string op_UpTank_Ignore = "UpTank_Ignore";

	public const string op_NewUserLogin_ = "NewUserLogin_";

	public const string op_LoginServerSuccess = "LoginServerSuccess";

	public const string op_InvitedByTeamCode = "InvitedByTeamCode";

	/// <summary>
	/// Event names under which GoldCoinTrack, RewardedVideo and TrackUserOperation send their
	/// dictionaries.
	/// </summary>
	public const string ana_goldcoin = "GC161104";

	public const string ana_rewarded = "RV161104";

	public const string ana_userOperation = "OT161218";

	/// <summary>
	/// Counts the events TrackUserOperation has sent in this process. It only grows, and tracking
	/// stops once it reaches 100.
	/// </summary>
	private static int newUserStep = 0;

	public static void LogCustomID(string userID)
	{
		Analytics.SetUserId(userID);
	}

	/// <summary>
	/// The action itself is the key, so GoldCoinTrack("buy", 500) sends {"buy": 500} under
	/// ana_goldcoin.
	/// </summary>
	public static void GoldCoinTrack(string action, int num)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add(action, num);
		Analytics.CustomEvent(ana_goldcoin, dictionary);
	}

	public static void RewardedVideo(string rewardAction, int result)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add(rewardAction, result);
		Analytics.CustomEvent(ana_rewarded, dictionary);
	}

	public static void TrackUserOperation(string operation, string value = null)
	{
		// Runs only for a new passport and only for the first 100 events. Those are steps 0 to 99,
		// which fit the three-digit step key.
		if (DataEnvironment.m_instance.newPassport && MyAnalystics.newUserStep < 100)
		{
			// Zero-padded step number. For example, step 7 gives "step007".
			string stepKey = "step" + MyAnalystics.newUserStep.ToString("000");
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (operation == MyAnalystics.op_Dead)
			{
				dictionary.Add("deadLevel", value);
			}
			else if (operation.StartsWith(MyAnalystics.op_NewUserLogin_) && MyAnalystics.newUserStep > 0)
			{
				dictionary.Add(operation, 1);
			}
			else if (operation == MyAnalystics.op_LevelUp)
			{
				dictionary.Add("levelup", value);
			}
			else
			{
				dictionary.Add(stepKey, operation);
			}
			Analytics.CustomEvent(ana_userOperation, dictionary);
			// Every branch increments the counter, so dead, level-up and login events each use up
			// one of the 100 steps.
			MyAnalystics.newUserStep++;
		}
	}

	public static void VerifyTransaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature, string cartType)
	{
		Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
	}

	/// <summary>
	/// Records the transaction with only the product, amount and currency, with no receipt or
	/// signature.
	/// </summary>
	public static void InitTransaction(string productId, decimal amount, string currency)
	{
		Analytics.Transaction(productId, amount, currency);
	}
}
