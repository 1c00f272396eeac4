/// <summary>
/// Holds the game's user-facing Traditional Chinese text as public static string fields grouped by
/// screen, and UI code reads them directly; SpinResult, for one, builds reward labels from COIN and
/// TICKET. The fields are neither const nor readonly, so any code can replace a value at run time
/// and every later reader sees the new text. Many values carry Unity rich-text color tags and line
/// breaks. Several hold fixed sample figures or placeholder markers that no code here fills in.
/// </summary>
public class GameString
{
	/// <summary>
	/// Titles for changing arcade machines and for showing the machine the player is on now.
	/// </summary>
	public static string changeArcadeTitle = "更換機台";
	public static string currentArcadeTitle = "目前所在機台";
	
	/// <summary>
	/// SpinResult joins these with " x " and an amount, so COIN with 50 becomes the coin word
	/// followed by " x 50".
	/// </summary>
	public static string COIN = "金幣";
	public static string TICKET = "彩票";

	/// <summary>
	/// Machine status labels: idle, being played, held by a player, and under maintenance.
	/// </summary>
	public static string GAME_STATUS_AVAILABLE = "空閒中";
	public static string GAME_STATUS_PLAYING = "遊玩中";
	public static string GAME_STATUS_OCCUPIED = "霸台中";
	public static string GAME_STATUS_MAINTENANCE = "維修中";


	/// <summary>
	/// Confirm and cancel captions for message boxes.
	/// </summary>
	public static string MSG_BOX_CONFIRM = "確定";
	public static string MSG_BOX_CANCEL = "取消";

	/// <summary>
	/// Ends with a line break and an error-code prefix, so the message reads complete only once a
	/// code is appended after it.
	/// </summary>
	public static string STREAM_INVALID = "影像訊號異常，將返回大廳\n err code: ";

	/// <summary>
	/// Both start with a line break so they sit on a new line when appended to other text; the
	/// length rule they state is one to seven characters.
	/// </summary>
	public static string USER_MENU_CHANGE_NAME_WRONG_COUNT = "\n名稱長度需介於1~7個字元！";
	public static string USER_MENU_CHANGE_NAME_WRONG_TYPE = "\n名稱含有特殊字元！";

	/// <summary>
	/// Captions for quick login, FB login and FB logout.
	/// </summary>
	public static string LOGIN_FAST_LOGIN = "快速登入";
	public static string LOGIN_FB_LOGIN = "FB登入";
	public static string LOGIN_FB_LOG_OUT = "FB登出";

	// MainScenePC
	// FilterUI
	public static string FILTER_MODE_TITLE = "選擇機台類型";
	/// <summary>
	/// Machine-type filter choices: all machines, claw machine, scissor machine and coin pusher.
	/// </summary>
	public static string FILTER_MODE_ALL_MACHINE = "所有機台";
	public static string FILTER_MODE_WWG = "夾娃娃機";
	public static string FILTER_MODE_CUT_MACHINE = "剪刀機";
	public static string FILTER_MODE_PUSH_COIN_MACHINE = "推幣機";

	/// <summary>
	/// Product-kind filter title and choices; the last one is the literal 3C.
	/// </summary>
	public static string FILTER_KIND_TITLE = "選擇商品類型";
	public static string FILTER_KIND_ALL_PRODUCT= "所有商品";
	public static string FILTER_KIND_DOLL= "玩偶";
	public static string FILTER_KIND_MODEL= "模型";
	public static string FILTER_KIND_GROCERIES= "日用雜貨";
	public static string FILTER_KIND_3C= "3C";

	// VerticalBarUI
	public static string VERTICAL_BAR_OVERTIME_WARNING = 
		"您的購物車中,有商品即將過期\n" +
		"超過保存時間,將以商品價值的xx%\n" +
		"自動折換成金幣返還\n" +
		"是否要立即寄送?";    //VerticalBarUI
	
	/// <summary>
	/// Color tags use RRGGBBAA hex, so FF0000FF is opaque red; the warning above keeps its
	/// percentage as the literal xx.
	/// </summary>
	public static string VERTICAL_BAR_PRODUCT_CHANGE_TO_MONEY = 
		"您的購物車中有商品<color=#FF0000FF>已過期</color>\n" +
		"已自動折換成<color=#0900FFFF>金幣返還</color>";    //VerticalBarUI

	/// <summary>
	/// Caption for the product-details button.
	/// </summary>
	public static string VERTICAL_BAR_PRODUCT_INFO_BUTTON = "商品詳情";    //VerticalBarUI

	/// <summary>
	/// Title, go button and hide-for-today toggle of the activity notice.
	/// </summary>
	public static string ACTIVITY_TITLE = "活動公告";    
	public static string ACTIVITY_GO_BUTTON = "前往";    
	public static string ACTIVITY_NOT_SHOW_TODAY = "今日不再顯示";    

	/// <summary>
	/// Logout and exit entries in the user menu.
	/// </summary>
	public static string USER_MENU_LOG_OUT = "帳號登出";
	public static string USER_MENU_EXIT_GAME = "退出遊戲";
	
	// UserMenu
	public static string USER_MENU_ACCOUNT_BUTTON = "帳號";
	
	/// <summary>
	/// Labels for the account code, player name and account binding rows, with their change and
	/// setting buttons.
	/// </summary>
	public static string USER_MENU_ACCOUNT_CODE = "帳號編碼";
	public static string USER_MENU_PLAYER_NAME = "玩家名稱";
	public static string USER_MENU_PLAYER_NAME_CHANGE_BUTTON = "變更";
	public static string USER_MENU_ACCOUNT_BIND = "帳號綁定";
	public static string USER_MENU_ACCOUNT_BIND_BUTTON = "設定";
	/// <summary>
	/// Text shown for an account that has not been bound.
	/// </summary>
	public static string USER_MENU_BIND_TYPE = "未綁定";

	public static string USER_MENU_SYSTEM_BUTTON = "系統";

	/// <summary>
	/// Volume and video quality labels, with the high and low quality choices.
	/// </summary>
	public static string USER_MENU_VOICE_CONTROL = "音量控制";
	public static string USER_MENU_VIDEO_QUALITY = "影像畫質";
	public static string USER_MENU_HIGH_QUALITY = "高畫質";
	public static string USER_MENU_LOW_QUALITY = "低畫質";

	/// <summary>
	/// Language choices; the filter text warns in red that a change needs a restart, and
	/// USER_MENU_RESTART_INFO is the message that follows such a change.
	/// </summary>
	public static string USER_MENU_LANGUAGE = "語言";
	public static string USER_MENU_LANGUAGE_FILTER_TITLE = "請選擇語系";
	public static string USER_MENU_LANGUAGE_FILTER_TEXT = "變更語言<color=#FF0000FF>需重啟遊戲</color>";
	public static string USER_MENU_LANGUAGE_FILTER_TRADITIONAL_CHINESE = "繁體中文";
	public static string USER_MENU_LANGUAGE_FILTER_SIMPLIFIED_CHINESE = "簡體中文";
	public static string USER_MENU_LANGUAGE_FILTER_ENGLISH = "英文";

	/// <summary>
	/// Notification toggles for activities, new products, expiring machine holds and expiring
	/// products, with on and off captions.
	/// </summary>
	public static string USER_MENU_NOTIFY_TITLE = "通知";
	public static string USER_MENU_NOTIFY_ACTIVITY = "活動通知";
	public static string USER_MENU_NOTIFY_NEW_PRODUCT = "新品上架";
	public static string USER_MENU_NOTIFY_OCCUPIED = "霸台到期";
	public static string USER_MENU_NOTIFY_PRODUCT_TIME_OUT = "商品到期";

	public static string USER_MENU_NOTIFY_OPEN = "開啟";
	public static string USER_MENU_NOTIFY_CLOSE = "關閉";

	public static string USER_MENU_OTHER_TITLE = "其他";

	/// <summary>
	/// The + joins two literals into one string, and only the second part is wrapped in red.
	/// </summary>
	public static string USER_MENU_ACCOUNT_BINDING_INFO = "請盡速"+"綁定帳號,<color=#FF0000FF>避免遊戲資料遺失</color>";

	public static string USER_MENU_CHANGE_NAME_TITLE = "變更名稱";
	/// <summary>
	/// The daily refresh hour and the seven-character limit are fixed words in the text and do not
	/// come from any value.
	/// </summary>
	public static string USER_MENU_CHANGE_NAME_INFO = "一天可改名一次於5:00刷新";
	public static string USER_MENU_CHANGE_NAME_INPUT_TEXT = "輸入新名稱";
	public static string USER_MENU_CHANGE_NAME_INFO2 = "中文最多七個字,不含特殊字元";  //USER_CHANGE_NAME

	public static string USER_MENU_RESTART_INFO = "您已更改使用的語系\n需要立即重啟遊戲程式\n請稍帶片刻";
	/// <summary>
	/// Logout warning for an unbound account; the middle line is red.
	/// </summary>
	public static string USER_MENU_LOGOUT_INFO  = 
		"您的帳號未綁定\n"+
		"<color=#ff0000ff>登出會遺失目前的帳號資料</color>\n" +
		"確定要登出帳號?";
	public static string USER_MENU_EXIT_INFO = "確定退出遊戲?";

	// ShopUI
	public static string STORE_TITLE = "儲值";

	/// <summary>
	/// The top-up amount and the VIP level are literal text inside color tags and are not formatted
	/// from data.
	/// </summary>
	public static string STORE_VIP_INFO = "再儲值<color=#FFFFFFFF> 800,000 </color><color=#FFCD2AFF>NTD</color> 即可升為 <color=#FFCD2AFF>VIP</color><color=#FFFFFFFF> 12</color>";    //ShopUI

	/// <summary>
	/// Store tab captions for game coins, VIP privileges and offline top-up.
	/// </summary>
	public static string STORE_GAME_COIN_BUTTON = "遊戲幣";    //ShopUI
	public static string STORE_VIP_BUTTON = "VIP特權";    //ShopUI
	public static string STORE_OFFLINE_STORE_BUTTON = "線下儲值";    //ShopUI

	/// <summary>
	/// VIP privilege title and a body that holds XXX markers as text.
	/// </summary>
	public static string STORE_VIPPOWER_TITLE = "VIP 等級1";    //VIPPowerUI
	public static string STORE_VIPPOWER_INFO = 
		"VIP等級1\nXXX\nXXX" +
		"遞增到10\n10級以上沒有XXX";    //VIPPowerUI

	/// <summary>
	/// Offline store button that opens a mobile web page.
	/// </summary>
	public static string STORE_OFFLINE_BUTTON = "開啟手機網頁";    //OfflineStoreMenu

	public static string SHOP_TITLE = "購物車";    //ShopPanelUI

	/// <summary>
	/// The 30-day keep period, and the 15 days in SHOP_PRODUCT_REMAIN_TIME, are fixed numbers
	/// written in the strings.
	/// </summary>
	public static string SHOP_PRODUCT_KEEP_INFO = "商品保存 30 天";     //VerticalBarUI
	public static string SHOP_PRODUCTWAIT_TO_SEND = "待發貨";    //VerticalBarUI

	public static string SHOP_PRODUCT_CHOOSE = "已選擇商品";    //VerticalBarUI
	public static string SHOP_SHIPPING_PRICE = "運費";    //VerticalBarUI
	public static string SHOP_GOTO_SWOP = "前往兌換";    //VerticalBarUI
	public static string SHOP_SEND_PRODUCT = "商品寄送";    //VerticalBarUI

	/// <summary>
	/// Cart sort choices: by time left, by the same shipping region, and by value in either
	/// direction.
	/// </summary>
	public static string SHOP_FILTER_TIMESORT = "時間少到多";    //VerticalBarUI
	public static string SHOP_FILTER_SAME_POSITION = "同出貨地區";    //VerticalBarUI
	public static string SHOP_FILTER_PRICE_LOW_TO_HIGH = "價值低到高";    //VerticalBarUI	
	public static string SHOP_FILTER_PRICE_HIGH_TO_LOW = "價值高到低";    //VerticalBarUI

	/// <summary>
	/// Delivery choices: home delivery, parcel post and three convenience-store pickups.
	/// </summary>
	public static string SHOP_SENDWAY_HOME_DILIVERY = "宅配";    //VerticalBarUI
	public static string SHOP_SENDWAY_POCKET_MAIL = "郵寄包裹";    //VerticalBarUI
	public static string SHOP_SENDWAY_SEVEN = "7-11取貨";    //VerticalBarUI
	public static string SHOP_SENDWAY_FAMILY_MART = "全家取貨";    //VerticalBarUI
	public static string SHOP_SENDWAY_HI_LIFE = "萊爾富取貨";    //VerticalBarUI

	/// <summary>
	/// The trailing colon lets a place name follow on the same line.
	/// </summary>
	public static string SHOP_PRODUCT_SEND_PLACE = "出貨地:";    //VerticalBarUI  destination
	public static string SHOP_PRODUCT_VALUE = "價值";    //VerticalBarUI  price
	public static string SHOP_PRODUCT_REMAIN_TIME = "剩餘 15 天";    //VerticalBarUI  remain

	public static string SHOP_RULE_TITLE = "運費與保存規則";   
	public static string SHOP_RULE_PRODUCT_KEEP_TITLE = "商品保存說明"; 
	public static string SHOP_RULE_SHIPPING_PRICE_TITLE = "運費規則";
	/// <summary>
	/// Uses # where a day count would go, and nothing here replaces it.
	/// </summary>
	public static string SHOP_RULE_PRODUCT_KEEP_INFO = 
		"1, 凡<color=#FFCD2AFF>遊戲商品</color>皆可保存30天\n" +
		"(依據領取時間計算,剩餘30天~第#天為保存期限) #天後商品會自動換算成金幣 \n"+
		"若欲處理商品，請在截止日前行使以下行動。\n" +
		"    1.執行商品寄送 \n" +
		"    2.執行兌換，以商品來兌換獎品 \n";     

	/// <summary>
	/// Shipping rules: goods from the same place share one package priced as the large one,
	/// oversized or mixed-origin goods are split, and goods used for exchange carry no shipping
	/// cost.
	/// </summary>
	public static string SHOP_RULE_SHIPPING_PRICE_INFO =
		"1. <color=#FFCD2AFF>同出貨地的商品</color>會被打包在同個包裹,並以大包裹的價格為包裹價格 \n" +
		"2. 包裹尺寸過大、包裹重量過重、出貨地相異將無法裝箱寄送，會拆分包裹寄送\n" +
		"3. 有進行兌換的商品，會當做兌換素材不計算運費 \n";    

	public static string SHOP_SEND_TITLE = "寄送資訊";    

	/// <summary>
	/// Labels for the shipping info form: method, recipient, phone, address, confirm, mail format
	/// error and success.
	/// </summary>
	public static string SHOP_SEND_INFO = "您的寄送資訊如下 , 若欲<color=#FF0000FF>更改</color>請<color=#FF0000FF>「直接變更」</color>";     
	public static string SHOP_SEND_SEND_WAY= "寄送方式";     
	public static string SHOP_SEND_RECIEVE_PERSON= "收件人";     
	public static string SHOP_SEND_PHONE= "連絡電話";     
	public static string SHOP_SEND_ADDRESS= "收件地址";     
	public static string SHOP_SEND_CONFIRM = "確定寄送";    
	public static string SHOP_SEND_WRONG_EMAIL = "信件格式錯誤";    
	public static string SHOP_SEND_SEND_SUCCESS= "寄送成功!";    

	public static string SHOP_NOT_SELECT_INFO = "您尚未選擇欲寄送的商品"; 

	/// <summary>
	/// Reasons a package is split: too big, too heavy, or shipped from different places.
	/// </summary>
	public static string SHOP_SHIPPINGPRICEINFO_TITLE = "運費價格原因";    
	public static string SHOP_SHIPPINGPRICEINFO_INFO = "勾起的項目表示您符合此情況";    
	public static string SHOP_SHIPPINGPRICEINFO_TOOBIG = "包裹尺寸過大";    
	public static string SHOP_SHIPPINGPRICEINFO_TOOHEAVY = "包裹過重";    
	public static string SHOP_SHIPPINGPRICEINFO_DIFFERENT_POSITION = "出貨位置不同";    
	public static string SHOP_SHIPPINGPRICEINFO_REASON = "因上述情況需拆包分開寄送";    
	/// <summary>
	/// Warns in red that shipping info has blank fields and may not arrive.
	/// </summary>
	public static string SHOP_NOTDONE_INFO = "您的寄送資訊<color=#FF0000FF>「有缺漏未填寫」</color>" +
		"\n" +"資料未完整可能無法正確寄達呦!\n" +"請麻煩再次檢查";    

	/// <summary>
	/// Exchange screen title, intro and prize filter choices.
	/// </summary>
	public static string SWOP_TITLE = "兌換";    
	public static string SWOP_INFO = "以購物車的商品來兌換獎品!";    
	public static string SWOP_FILTER_ALL_PRODUCT = "全部獎品";    
	public static string SWOP_FILTER_DOLL = "限定玩偶";    
	public static string SWOP_FILTER_PHONE_CARD = "話費卡";    
	public static string SWOP_FILTER_GIFT_CARD = "電子禮券";    
	public static string SWOP_FILTER_TITLE = "選擇優先排序";    

	/// <summary>
	/// Prize states: no condition, starting soon, sold out, and remaining time.
	/// </summary>
	public static string SWOP_PRODUCT_NO_CONDITION = "無條件";    
	public static string SWOP_PRODUCT_READY_TO_START = "即將開始";    
	public static string SWOP_PRODUCT_NO_MORE_PRODUCT = "兌換完畢";    
	public static string SWOP_PRODUCT_REMAIN_TIME = "剩餘 30 天";    
	public static string SWOP_PRODUCT_REMAIN_TEXT = "剩餘";    

	/// <summary>
	/// Exchange material labels; SWOP_ELEMENT_COUNT holds a fixed count of four items as text.
	/// </summary>
	public static string SWOP_ELEMENT_TITLE = "兌換素材";    
	public static string SWOP_ELEMENT_PRICE = "商品價值";    
	public static string SWOP_ELEMENT_COUNT = "4件";    
	public static string SWOP_ELEMENT_CLEAR = "清除重選";    
	public static string SWOP_FILTER_PRICE = "價值>";    

	public static string SWOP_RULE_INFO_TITLE = "兌換規則";    
	public static string SWOP_RULE_INFO =
		"1. 同個兌換有相同可兌數量限制，每個商品被兌換的數量不限，兌換完畢後該兌換會銷毀\n"+
		"2. 一件獎品需一定難度，獲得獎品價值將依據總和給予\n"+
		"3. 選擇多件僅當前顯示所選擇的收數量，尚未進行兌換\n"+
		"4. 根據商品以及獎品價值將計算出被兌換數量\n";    
	
	/// <summary>
	/// Asks for confirmation when the chosen goods are worth far more than needed.
	/// </summary>
	public static string SWOP_EXCHANGE_WARNING_INFO = "您選擇的商品<color=#FF0000FF>遠高於需求的價值</color>\n確定要成為兌換用素材?";    
	public static string SWOP_EXCHANGE_WARNING_NOT_TO_SHOW_AGAIN = "今後不再顯示";    

	public static string SWOP_FULL_WARNING_INFO = "需求數量已滿";    

	public static string SWOP_RESULT_TITLE = "獎品資訊";    
	/// <summary>
	/// Sample prize name and value, written as fixed text.
	/// </summary>
	public static string SWOP_RESULT_INFO = 
		"獎品名稱\nXXX\n" +
		"獎品價值\n600元";    //SwopUI

	/// <summary>
	/// Success message saying the prize was sent to the cart.
	/// </summary>
	public static string SWOP_SUCCESS_INFO =
		"<color=#FF0000FF>兌換成功!</color>\n"+
			"獎品已寄送至購物車";    

	public static string SWOP_SUCCESS_GO_TO_CART_BUTTON = "前往購物車";    

	public static string RANK_TITLE = "排行"; 

	/// <summary>
	/// Ranking ranks players by the total value of goods caught; RANK_BOTTOM_INFO states the daily
	/// refresh hour as fixed text.
	/// </summary>
	public static string RANK_INFO_TITLE = "夾夾王";    
	public static string RANK_INFO = "依據夾取成功的商品總價值排行"; 
	
	public static string RANK_DAY_BUTTON = "日排行";    
	public static string RANK_WEEK_BUTTON = "週排行";    
	public static string RANK_ALL_BUTTON = "總排行";    
	public static string RANK_BOTTOM_INFO = "於每日<color=#FFCD2AFF> 3:00 </color>刷新日排行名次";    

	// RankPlayerUI
	public static string RANK_PLAYER_INFO_TITLE = "玩家資訊";    
	/// <summary>
	/// Player info rows for total, highest and second-highest scores, or no score yet.
	/// </summary>
	public static string RANK_PLAYER_INFO_TOTAL_SCORE = "累積積分";    
	public static string RANK_PLAYER_INFO_TOTAL_HIGH = "累積最高";    
	public static string RANK_PLAYER_INFO_TOTAL_SECOND = "累積次高";    
	public static string RANK_PLAYER_INFO_NO_SCORE = "未累積";    

	/// <summary>
	/// Mailbox tabs and buttons for general mail, special rewards, deleting read mail and claiming
	/// all.
	/// </summary>
	public static string MAIL_BOX_TITLE = "收件箱";    
	public static string MAIL_BOX_NOT_READ = "信件未讀";    
	public static string MAIL_BOX_GENERAL_BUTTON = "一般";    
	public static string MAIL_BOX_SPECIAL_BUTTON = "特殊獎勵";    
	public static string MAIL_BOX_DELETE_ALL_READ_BUTTON = "刪除已讀";    
	public static string MAIL_BOX_GET_ALL_BUTTON = "全部領取";    

	public static string MAIL_BOX_GENERAL_TITLE = "信件";    
	public static string MAIL_BOX_GENERAL_DELETE_BUTTON = "刪除";    

	public static string MAIL_BOX_SPECIAL_GET_AND_DELETE_BUTTON = "領取並刪除";    
	public static string MAIL_BOX_SPECIAL_GET_BUTTON = "領取";    

	public static string MAIL_BOX_REWARD_ALL_INFO = "獎勵已領取完畢";    

	/// <summary>
	/// Warns that read mail may still hold unclaimed rewards before the read mail is deleted.
	/// </summary>
	public static string MAIL_BOX_WARNING_INFO = 
		"您的信件中可能有獎勵未領取\n"+
			"<color=#FF0000FF>"+
				"信件有可能已讀但實際獎勵未領取"+
			"</color>"+
			"\n請務必確認清楚避免誤刪\n"+
			"確認刪除已讀信件嗎?";    

	/// <summary>
	/// Captions for the reserve, waiting with tap-to-cancel beneath it, and playing states.
	/// </summary>
	public static string GAME_CLOW_PREORDER = "預約";    
	public static string GAME_CLOW__WAITING_TOP = "等候中";    
	public static string GAME_CLOW_WAITING_BOTTOM = "點擊取消";    
	public static string GAME_CLOW_PLAYING = "遊戲中";    

	/// <summary>
	/// In-game buttons for chat, replay, catch and swing.
	/// </summary>
	public static string GAME_CLOW_CHAT_BUTTON = "聊天";    
	public static string GAME_CLOW_REPLAY_BUTTON = "重播";    
	public static string GAME_CLOW_CATCH_BUTTON = "抓取";    
	public static string GAME_CLOW_SWING_BUTTON = "甩爪";    

	public static string CHAT_SEND = "發送";    
	/// <summary>
	/// States the 30-character chat limit as text only.
	/// </summary>
	public static string CHAT_INFO = "請輸入內容 ( 最多 30 字 )";    
	public static string CHAT_BACK = "返回";    

	public static string REPLAY_TITLE = "重播";    
	/// <summary>
	/// States that only the nine newest replays are kept, as text only.
	/// </summary>
	public static string REPLAY_INFO = "只保存最新9筆遊玩影像";    
	public static string REPLAY_CONTENT_TITLE = "播放";    
}
