// What the Unity scenes and Resources prefabs would hold: each scene's root scripts, each prefab's scripts,
// and the linked children they keep inactive at first. No scene or prefab files exist; this table stands for them.
using UnityEngine;

static class Scenes
{
    /// <summary>
    /// Builds a spec for an object whose only settings are its name, its scripts and the names of
    /// the children that start inactive. Because scripts is a params array, spec("UIBound", none)
    /// gives an object with no scripts at all. The "none" array that describe passes in is a shared
    /// empty array, so no child starts inactive.
    /// </summary>
    static ObjectSpec spec(string name, string[] inactive, params System.Type[] scripts)
    {
        return new ObjectSpec(name, scripts) { inactive = inactive };
    }

    /// <summary>
    /// Appends one root to a scene that already has an entry, so each add must come after the
    /// assignment that first sets that scene. "AppStarter" is set at the start of describe and the
    /// claw room a few lines later, both before any add. The array is rebuilt instead of grown. For
    /// example, a scene holding [PageManager, TopBarManager] becomes [PageManager, TopBarManager,
    /// root]. Nothing here checks for duplicates, so a guard like the one for "UIBound" is needed
    /// wherever a repeat must be avoided.
    /// </summary>
    static void add(string scene, ObjectSpec root)
    {
        Player.scenes[scene] = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(Player.scenes[scene], new[] { root }));
    }

    // A plain child made while a prefab is described: it belongs to the prefab and is copied with it.
    static GameObject child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as they are rather
        // than its world placement.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // The scroll views' content objects (a serialized property of ScrollRect, which linking leaves empty).
    static void contents(GameObject page)
    {
        // The true argument also visits scroll views under inactive children. Views whose content
        // was already set are skipped, so calling this after a content was assigned by hand adds
        // no second "content" child.
        foreach (var view in page.GetComponentsInChildren<UnityEngine.UI.ScrollRect>(true))
            if (view.content == null) view.content = child(view.gameObject, "content").GetComponent<RectTransform>();
    }

    // A child that is a copy of a described prefab (its scripts linked), for a part of a prefab that has scripts of its own.
    static GameObject part(GameObject parent, string prefab)
    {
        // The copy goes under the given parent, so the part is found under the page's path.
        var go = Object.Instantiate(Resources.Load<GameObject>(prefab), parent.transform);
        // Instantiate gives the copy a "(Clone)" suffix, so the prefab's own name is restored.
        // Finger.find and Finger.show match objects by name and path.
        go.name = Resources.Load<GameObject>(prefab).name;
        // The part starts hidden, so it stays off the screen and out of Finger's lists until the
        // owning script turns it on.
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each scene key maps to its root objects, and each prefab key maps to a spec. A fieldPrefabs
    /// entry pairs a "Script.field" name with one of the prefab keys. Later steps read entries made
    /// earlier: add needs the scene already set, and the lobby scripts are extended from the spec
    /// stored above them. Reordering these statements can therefore break them.
    /// </summary>
    public static void describe()
    {
        var none = new string[0];
        // The first scene holds a single root. Program.start opens this scene after describe.
        Player.scenes[GameDefine.SCENE_PLATFORM_FLASH] = new[] { spec("PlatformFlash", none, typeof(PlatformFlashManager)) };
        Player.scenes["AppStarter"] = new[]
        {
            spec("AppManager", none, typeof(AppManager)),
            spec("AudioManager", none, typeof(AudioManager)),
            spec("SysInfoManager", new[] { "msgBox", "connectingBox", "loadingBox", "resourcesLoadingBox", "connectionWarning" }, typeof(SysInfoManager)),
        };
        // Only the loading box is listed to start inactive in the login scene.
        Player.scenes[GameDefine.SCENE_LOGIN] = new[] { spec("Login", new[] { "resourcesLoadingBox" }, typeof(LoginManager)) };
        // Assigning the claw room scene here replaces its whole array, so every add to this scene
        // must come after this assignment.
        Player.scenes[GameDefine.SCENE_ROOM_CLOW] = new[]
        {
            spec("PageManager", none, typeof(PageManager)),
            new ObjectSpec("TopBarManager", typeof(TopBarManager))
            {
                // The bars' coin icons sit at the top of the screen, where won coins fly to.
                values = go => { foreach (var bar in go.GetComponent<TopBarManager>().subLayBars) bar.currencyIcon.transform.localPosition = new Vector3(-250, 600, 0); },
            },
        };

        // The lobby (page_lobby with its room list, tags and banners) and the claw room (page_main and what it opens).
        Player.prefabs["NewUIPrefabs/Page/page_lobby"] = new ObjectSpec("page_lobby", typeof(Page), typeof(RoomClowManager), typeof(RoomActivityBanner))
        {
            values = go =>
            {
                // The lobby's room list names its cell by the prefab key registered just below.
                var rooms = go.GetComponent<RoomClowManager>();
                rooms.scrollRect.prefabName = "obj_roombutton";
                rooms.scrollRect.windowSize = 6;   // cells on the screen at once
                // Scroll views in the lobby get their content objects here, after the room list
                // settings are made.
                contents(go);
                var banner = go.GetComponent<RoomActivityBanner>();
                banner.activityElements = new RectTransform[0];   // filled from the activities
                // Both banner arrays start empty rather than holding linked objects.
                banner.bannerPoints = new BannerPoint[0];
            },
        };
        Player.prefabs["obj_roombutton"] = new ObjectSpec("obj_roombutton", typeof(RoomButton))
        {
            values = go =>
            {
                // Without these moves, the texts would sit outside their groups, and hiding a
                // group would leave its text on the screen.
                var cell = go.GetComponent<RoomButton>();   // the texts sit in the groups that show and hide them
                cell.textLevelLimit.transform.SetParent(cell.levelGroup.transform, false);
                cell.coinText.transform.SetParent(cell.normalCostGroup.transform, false);
                cell.originCostText.transform.SetParent(cell.discountCostGroup.transform, false);
                cell.discountCostText.transform.SetParent(cell.discountCostGroup.transform, false);
            },
        };
        // This pairs with the next line: the filter bar's button field is mapped to the key
        // registered here. The activity and banner point pairs below follow the same pattern.
        Player.prefabs["NewUIPrefabs/Lobby/filterOption"] = spec("filterOption", none, typeof(FilterOption));
        Player.fieldPrefabs["FilterBar.filterButtonPrefab"] = "NewUIPrefabs/Lobby/filterOption";
        Player.prefabs["NewUIPrefabs/Lobby/activity"] = spec("activity", none, typeof(ActivityPrefab));
        Player.fieldPrefabs["RoomActivityBanner.activityPrefab"] = "NewUIPrefabs/Lobby/activity";
        Player.prefabs["NewUIPrefabs/Lobby/bannerPoint"] = spec("bannerPoint", none, typeof(BannerPoint));
        Player.fieldPrefabs["RoomActivityBanner.bannerPointPrefab"] = "NewUIPrefabs/Lobby/bannerPoint";
        Player.prefabs["NewUIPrefabs/Page/page_main"] = new ObjectSpec("page_main", typeof(Page), typeof(GameClowLogic), typeof(GameClowWatchControlUI),
            typeof(StreamTextureManager), typeof(DanmakuManager), typeof(NewViewersManager), typeof(ChatUI), typeof(ReplayInfoManager))
        {
            inactive = new[] { "readyGoEffect" },
            values = go =>
            {
                // Content is added before the stream objects are destroyed and the view is made,
                // so only scroll views already on the page get one.
                contents(go);
                var ui = go.GetComponent<GameClowWatchControlUI>();
                // The stream manager's [HideInInspector] fields are bound at run time, not in the prefab: no objects of their own.
                var streams = go.GetComponent<StreamTextureManager>();
                // These three are fields of the stream manager, not of the watch UI. The watch
                // UI's own textures are kept and moved below.
                Object.DestroyImmediate(streams.socketStreamTexture_front.gameObject);
                Object.DestroyImmediate(streams.socketStreamTexture_side.gameObject);
                Object.DestroyImmediate(streams.httpUrlTexture.gameObject);
                // The player's cameras sit in their own view, which the stream manager shows and hides: the side one decodes channel 1.
                var view = child(go, "socketStreamView").transform;
                ui.socketStreamTexture_front.transform.SetParent(view, false);
                ui.socketStreamTexture_side.SetParent(view, false);
                // Only the side texture gets a stream index set here.
                ui.socketStreamTexture_side.gameObject.AddComponent<WebStreamTexture>().streamIdx = 1;
                // The waiting count sits on the state button's waiting face (buttonGroup 1), shown only while booked.
                ui.gameStateButton.textWaitingCount.transform.SetParent(ui.gameStateButton.buttonGroup[1].transform, false);
                ((RectTransform)go.transform).sizeDelta = new Vector2(720, 1280);   // the page fills the screen
                // Both parts are copies of the prefabs registered below. part leaves them inactive
                // until the claw room's own code shows them.
                ui.bonusGameUI = part(go, "NewUIPrefabs/GameClow/bonusGame");
                ui.cachaEffect = part(go, "NewUIPrefabs/GameClow/shareBox");
            },
        };
        Player.prefabs["NewUIPrefabs/GameClow/bonusGame"] = new ObjectSpec("bonusGameUI", typeof(BonusSpinGame))
        {
            values = go =>
            {
                var wheel = go.GetComponent<BonusSpinGame>();
                // If the linked wheel holds fewer than ten items, copies of its first item fill
                // the rest.
                wheel.spinItems = elements(wheel.spinItems, 10);   // the wheel's ten slots
            },
        };
        Player.prefabs["NewUIPrefabs/GameClow/shareBox"] = new ObjectSpec("cachaEffect", typeof(ShareBoxUI))
        {
            values = go => child(go.GetComponent<ShareBoxUI>().shareScreen.gameObject, "body"),   // the pop-up's body
        };
        Player.prefabs["NewUIPrefabs/GameClow/danmakuMessage"] = spec("danmakuMessage", none, typeof(DanmakuMessage));
        Player.prefabs["NewUIPrefabs/GameClow/replayItem"] = spec("replayItem", none, typeof(ReplayInfoItem));
        // The replay list's item field points at the prefab key registered on the line before.
        Player.fieldPrefabs["ReplayInfoManager.replayInfoItemObj"] = "NewUIPrefabs/GameClow/replayItem";
        Player.prefabs["NewUIPrefabs/Page/page_replay"] = spec("page_replay", none, typeof(Page), typeof(ReplayView));
        // The change-room menu needs no settings beyond its scroll views' content objects, so the
        // method itself is the values step.
        Player.prefabs["NewUIPrefabs/GameClow/menu_changeroom"] = new ObjectSpec("menu_changeroom", typeof(ChangeArcadeUI)) { values = contents };
        Player.prefabs["obj_room"] = spec("obj_room", none, typeof(ArcadeIconButton));
        Player.prefabs["NewUIPrefabs/pop_nomoney"] = spec("pop_nomoney", none, typeof(NoMoneyUI));
        // An existing pop_linked entry is kept, and this spec is used only when none is
        // registered.
        if (!Player.prefabs.ContainsKey("NewUIPrefabs/pop_linked")) Player.prefabs["NewUIPrefabs/pop_linked"] = new ObjectSpec("pop_linked", typeof(BindBoxUI))
        {
            values = go => { var bind = go.GetComponent<BindBoxUI>(); Object.DestroyImmediate(bind.menuAccountBinding.gameObject); bind.menuAccountBinding = (RectTransform)go.transform; },   // the prompt itself
        };
        // The chat's banned words: the word file shipped in Resources, on a manager that lives from the start on.
        add("AppStarter", new ObjectSpec("SensitiveManager", typeof(SensitiveManager)) { values = go => go.GetComponent<SensitiveManager>().defaultSensitiveFile = Resources.Load<TextAsset>("sensitive_string") });
        // This check keeps a second "UIBound" root from being added when the claw room already has
        // one.
        if (!System.Array.Exists(Player.scenes[GameDefine.SCENE_ROOM_CLOW], r => r.name == "UIBound")) add(GameDefine.SCENE_ROOM_CLOW, spec("UIBound", none));

        // The bag, shipping and the address (page_bag and its pop-ups), the exchange (page_exchange), the mail
        // (page_mail and its three readers), the store and payment (page_payment, the payment choice, point cards, gifts).
        Player.prefabs["NewUIPrefabs/Page/page_bag"] = new ObjectSpec("page_bag", typeof(Page), typeof(Page_BagUI))
        {
            values = go => { go.GetComponent<Page_BagUI>().bagScrollRect.prefabName = "NewUIPrefabs/Bag/bagProduct"; contents(go); },
        };
        Player.prefabs["NewUIPrefabs/Bag/bagProduct"] = new ObjectSpec("bagProduct", typeof(BagProduct))
        {
            values = go =>
            {
                var cell = go.GetComponent<BagProduct>();   // the list that fills the cell sets its owner
                // Each of these back links would otherwise be a separate object inside every cell.
                // After this they no longer point at a live object until the list that fills the
                // cell sets them.
                Object.DestroyImmediate(cell.bagUI.gameObject);
                Object.DestroyImmediate(cell.exchangeElementUI.gameObject);
                Object.DestroyImmediate(cell.expireUI.gameObject);
            },
        };
        Player.prefabs["NewUIPrefabs/Bag/pop_deliver"] = new ObjectSpec("pop_deliver", typeof(BagSendUI))
        {
            inactive = new[] { "shipInfoScreen" },
            values = go =>
            {
                var send = go.GetComponent<BagSendUI>();
                // Starting with empty lists rather than null keeps the pop-up from reading null
                // lists.
                send.productIdList = new System.Collections.Generic.List<string>();   // serialized lists start empty
                send.productNameList = new System.Collections.Generic.List<string>();
                var marks = send.shipInfoCheckMarkGroup;   // free shipping, too big, too heavy, more boxes
                // The linked group needs at least three marks. The fourth is a copy of the first,
                // made under the same parent. For example, marks [a, b, c] become [a, b, c, copy
                // of a].
                send.shipInfoCheckMarkGroup = new[] { marks[0], marks[1], marks[2], Object.Instantiate(marks[0], marks[0].transform.parent) };
                // The send info panel is a copy of its own prefab placed under the pop-up. Its
                // name is reset so that Finger can find it as "simpleSendInfo".
                var info = Object.Instantiate(Resources.Load<GameObject>("NewUIPrefabs/Bag/simpleSendInfo"), go.transform).GetComponent<SimpleSendInfoUI>();
                info.gameObject.name = "simpleSendInfo";
                // The panel's linked bagSend object is replaced by the pop-up that holds it, so
                // the panel works with its owner.
                Object.DestroyImmediate(info.bagSend.gameObject);
                info.bagSend = send;
            },
        };
        Player.prefabs["NewUIPrefabs/Bag/simpleSendInfo"] = spec("simpleSendInfo", none, typeof(SimpleSendInfoUI));
        Player.prefabs["NewUIPrefabs/Bag/sendPrefab"] = spec("sendPrefab", none, typeof(SendPrefab));
        // The send list's row prefab is keyed by field, the same way as the other fieldPrefabs
        // entries.
        Player.fieldPrefabs["BagSendUI.sendInfoPrefab"] = "NewUIPrefabs/Bag/sendPrefab";
        Player.prefabs["NewUIPrefabs/Bag/pop_deliver_rules"] = spec("pop_deliver_rules", none, typeof(DeliverRuleUI));
        Player.prefabs["NewUIPrefabs/pop_EditSendInfo"] = new ObjectSpec("pop_EditSendInfo", typeof(EditSendInfoUI))
        {
            values = go =>
            {
                var edit = go.GetComponent<EditSendInfoUI>();   // province, city, district, street: side by side, each feeding the next
                // The linked dropdowns are removed first, so that only the four built below
                // remain.
                foreach (var linked in edit.dropDownCity) Object.DestroyImmediate(linked.gameObject);
                var row = child(go, "dropDowns");
                var drops = new ProvinceDropdown[4];
                for (int i = 0; i < drops.Length; i++)
                {
                    // The children are named dropDownCity0 to dropDownCity3 under the "dropDowns"
                    // row, so Finger can reach them by those names.
                    drops[i] = child(row, "dropDownCity" + i).AddComponent<ProvinceDropdown>();
                    // Anything a linked childDropdown holds is destroyed and the field is cleared,
                    // so no dropdown starts tied to the next one.
                    if (drops[i].childDropdown != null) Object.DestroyImmediate(drops[i].childDropdown.gameObject);   // the next one, found when shown
                    drops[i].childDropdown = null;
                    // Each dropdown gets its own caption text to show the chosen option.
                    drops[i].captionText = child(drops[i].gameObject, "caption").AddComponent<UnityEngine.UI.Text>();
                }
                // The editor's array now holds exactly these four, in order.
                edit.dropDownCity = drops;
            },
        };
        Player.prefabs["NewUIPrefabs/Page/page_exchange"] = new ObjectSpec("page_exchange", typeof(Page), typeof(ExchangePageUI))
        {
            values = go =>
            {
                var page = go.GetComponent<ExchangePageUI>();
                // The rows are grid layouts with no script of their own.
                page.exchangeProductList.prefabName = "NewUIPrefabs/Exchange/exchangeRow";
                // the offers' cells (set here: a cell's own link back to a page must not load the cell again)
                page.specificExchangePrefab = page.commonExchangePrefab = Resources.Load<GameObject>("NewUIPrefabs/Exchange/exchangeProduct");
                // The linked detail panel is destroyed and the field cleared, so the page holds no
                // detail until one opens.
                Object.DestroyImmediate(page.productInfoUI.gameObject);   // set when a detail opens
                page.productInfoUI = null;
                contents(go);
            },
        };
        // This is the row prefab named by the exchange list above.
        Player.prefabs["NewUIPrefabs/Exchange/exchangeRow"] = spec("exchangeRow", none, typeof(UnityEngine.UI.GridLayoutGroup));
        Player.prefabs["NewUIPrefabs/Exchange/exchangeProduct"] = new ObjectSpec("exchangeProduct", typeof(ExchangeProduct))
        {
            values = go =>
            {
                var cell = go.GetComponent<ExchangeProduct>();
                // The page link is cleared the same way as in the other cells, and is then left
                // for the page to set.
                Object.DestroyImmediate(cell.pageUI.gameObject);
                cell.pageUI = null;
                // There are four placeholder sprites, one for each kind of condition, in the order
                // named.
                cell.conditionLittleSprite = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };   // coin, point, product, value
            },
        };
        Player.prefabs["NewUIPrefabs/Exchange/exchangeProductInfo"] = new ObjectSpec("exchangeProductInfo", typeof(ExchangeProductInfoUI))
        {
            values = go =>
            {
                var info = go.GetComponent<ExchangeProductInfoUI>();
                // Each choose button gets its own four sprites, in the same order as the cell's.
                foreach (var choose in info.exchangeChooseButtons)   // coin, point, product, value
                    choose.conditionLittleSprite = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
                // The reason text is placed under the button's cover image, so it shows and hides
                // with the cover.
                info.exchangeButtonReasonText.transform.SetParent(info.exchangeButtonImg.transform, false);   // the reason on the button's cover
            },
        };
        // The cell's detail field maps to the info prefab registered just above.
        Player.fieldPrefabs["ExchangeProduct.productInfoUI"] = "NewUIPrefabs/Exchange/exchangeProductInfo";
        Player.prefabs["NewUIPrefabs/Exchange/exchangeElement"] = new ObjectSpec("exchangeElement", typeof(ExchangeElementUI))
        {
            values = go => { go.GetComponent<ExchangeElementUI>().bagScrollRect.prefabName = "NewUIPrefabs/Bag/bagProduct"; contents(go); },
        };
        // The choose button's element field maps to this prefab.
        Player.fieldPrefabs["ExchangeChooseButton.exchangeElementUI"] = "NewUIPrefabs/Exchange/exchangeElement";
        Player.prefabs["NewUIPrefabs/Bag/pop_expire"] = new ObjectSpec("pop_expire", typeof(ExpireUI))
        {
            values = go => { go.GetComponent<ExpireUI>().scrollRect.prefabName = "NewUIPrefabs/Bag/bagProduct"; contents(go); },
        };
        // The lobby message's expiry field maps to the expiry pop-up.
        Player.fieldPrefabs["LobbyMessage.expireUIPrefab"] = "NewUIPrefabs/Bag/pop_expire";
        Player.prefabs["NewUIPrefabs/Page/page_mail"] = new ObjectSpec("page_mail", typeof(Page), typeof(Page_MailUI))
        {
            values = go =>
            {
                var mail = go.GetComponent<Page_MailUI>();
                // Mail rows come from the mailObject prefab registered below.
                mail.mailScroll.prefabName = "NewUIPrefabs/Mail/mailObject";
                contents(go);
                // The three bulk-action buttons are moved into the bottom bar, so they show and
                // hide with it.
                foreach (var button in new[] { mail.getAllButton, mail.generalDeleteAllButton, mail.specialDeleteAllButton }) button.transform.SetParent(mail.bottomContent.transform, false);
            },
        };
        Player.prefabs["NewUIPrefabs/Mail/mailObject"] = new ObjectSpec("mailObject", typeof(MailObject))
        {
            values = go => { var cell = go.GetComponent<MailObject>(); Object.DestroyImmediate(cell.mailUI.gameObject); cell.mailUI = null; },
        };
        Player.prefabs["NewUIPrefabs/Mail/mailGeneral"] = spec("mailGeneral", none, typeof(MailGeneralUI));
        Player.prefabs["NewUIPrefabs/Mail/mailSpecial"] = spec("mailSpecial", none, typeof(MailSpecialUI));
        Player.prefabs["NewUIPrefabs/Mail/mailCard"] = spec("mailCard", none, typeof(MailCardUI));
        // The three fields that open each mail kind map to the three readers registered above.
        Player.fieldPrefabs["MailObject.mailGeneralUI"] = "NewUIPrefabs/Mail/mailGeneral";
        Player.fieldPrefabs["MailObject.mailSpecialUI"] = "NewUIPrefabs/Mail/mailSpecial";
        Player.fieldPrefabs["MailObject.mailCardUI"] = "NewUIPrefabs/Mail/mailCard";
        Player.prefabs["NewUIPrefabs/Page/page_payment"] = new ObjectSpec("page_payment", typeof(Page), typeof(PaymentUI))
        {
            values = go => { go.GetComponent<PaymentUI>().storeScrollRect.prefabName = "NewUIPrefabs/Charge/storeStuff"; contents(go); },
        };
        Player.prefabs["NewUIPrefabs/Charge/storeStuff"] = spec("storeStuff", none, typeof(StoreStuffUI));
        Player.prefabs["NewUIPrefabs/Charge/pop_SelectPayment"] = spec("pop_SelectPayment", none, typeof(SelectPaymentUI));
        Player.prefabs["NewUIPrefabs/Charge/payOption"] = spec("payOption", none, typeof(PayOption));
        // The payment choice's button field maps to the pay option prefab.
        Player.fieldPrefabs["SelectPaymentUI.payButton"] = "NewUIPrefabs/Charge/payOption";
        Player.prefabs["NewUIPrefabs/Charge/pop_monthlymsg"] = spec("pop_monthlymsg", none, typeof(PaymentUICardDetail));
        Player.prefabs["NewUIPrefabs/PointCard/pop_Payment_card"] = spec("pop_Payment_card", none, typeof(CardChargeUI));
        Player.prefabs["NewUIPrefabs/PointCard/cardChargeHint"] = spec("cardChargeHint", none, typeof(CardChargeHint));
        // The point card pop-up's hint field maps to the hint prefab.
        Player.fieldPrefabs["CardChargeUI.cardChargeHintPrefab"] = "NewUIPrefabs/PointCard/cardChargeHint";
        Player.prefabs["NewUIPrefabs/pop_feedback"] = spec("pop_feedback", none, typeof(ReceiveCardUI));
        Player.prefabs["NewUIPrefabs/GetItemUI"] = spec("GetItemUI", none, typeof(GetItemUI));
        Player.prefabs["NewUIPrefabs/eff_bonus_fly_gold"] = spec("eff_bonus_fly_gold", none, typeof(CoinFly));
        Player.prefabs["NewUIPrefabs/Charge/Gift/pop_beginnergift"] = new ObjectSpec("pop_beginnergift", typeof(GiftManager))
        {
            values = go => { go.GetComponent<GiftManager>().storeScrollRect.prefabName = "NewUIPrefabs/Charge/Gift/giftMessage"; contents(go); },
        };
        Player.prefabs["NewUIPrefabs/Charge/Gift/giftMessage"] = spec("giftMessage", none, typeof(GiftMessage));
        add(GameDefine.SCENE_ROOM_CLOW, new ObjectSpec("GiftRoot", typeof(GiftRoot))
        {
            values = go =>
            {
                var gift = go.GetComponent<GiftRoot>();
                // The grid is sized to the full 720 by 1280 screen, the same size as page_main.
                gift.m_pRcGridTrans.sizeDelta = new Vector2(720, 1280);   // the icon moves over the screen
                // The canvas is detached first. If it sits under GiftRoot, the next line would
                // otherwise parent GiftRoot under its own child, which Unity refuses.
                gift.m_pRcCanvas.SetParent(null, false);   // the icon is GiftRoot's own object, on the screen's canvas
                go.transform.SetParent(gift.m_pRcCanvas, false);
                // The linked icon is destroyed, and GiftRoot's own 120 by 120 transform then takes
                // its place.
                Object.DestroyImmediate(gift.m_pRcTrans.gameObject);
                gift.m_pRcTrans = (RectTransform)go.transform;
                gift.m_pRcTrans.sizeDelta = new Vector2(120, 120);
            },
        });
        // The web pages' (depositURL) background, shown while a page is open.
        add(GameDefine.SCENE_ROOM_CLOW, new ObjectSpec("WebViewBg", typeof(UnityEngine.UI.Image)) { values = go => go.GetComponent<UnityEngine.UI.Image>().enabled = false });

        // The lobby notices and pushes (sign-in board, activity pop-up, level-up, missions, marquee) and the
        // player's pages (my page, settings with the older menu, rename, invites, ranks, update download, reminder).
        var lobbyPage = Player.prefabs["NewUIPrefabs/Page/page_lobby"];
        // The two scripts are added to the spec that was stored above for the lobby. Because that
        // spec is rebuilt earlier in each call, they are never added twice.
        lobbyPage.scripts = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(lobbyPage.scripts, new[] { typeof(LobbyMessage), typeof(JumperActivityManager) }));
        // The marquee root has no scripts. It is tagged and sized as a 720 by 40 strip.
        add(GameDefine.SCENE_ROOM_CLOW, new ObjectSpec("MarqueeRoot")
        {
            values = go => { go.tag = "MarqueeRoot"; ((RectTransform)go.transform).sizeDelta = new Vector2(720, 40); },   // the banner across the screen
        });
        add(GameDefine.SCENE_ROOM_CLOW, spec("SysUIBound", none));
        add(GameDefine.SCENE_ROOM_CLOW, new ObjectSpec("CaptureImg", typeof(CaptureImg))
        {
            values = go => { var capture = go.GetComponent<CaptureImg>(); capture.inviteCodeTextArray = elements(capture.inviteCodeTextArray, inviteCodeLength); },
        });
        add(GameDefine.SCENE_ROOM_CLOW, spec("CatchImg", none, typeof(CatchImg)));
        add(GameDefine.SCENE_ROOM_CLOW, spec("InitLocalNotify", none, typeof(InitLocalNotify)));
        // The rank window is a root of the claw room, and its player info starts inactive.
        add(GameDefine.SCENE_ROOM_CLOW, new ObjectSpec("RankUI", typeof(UnityEngine.UI.Image), typeof(ButtonBase), typeof(PopUpEffect), typeof(RankUI))
        {
            inactive = new[] { "RankPlayerInfo" },
            values = go =>
            {
                var rank = go.GetComponent<RankUI>();
                rank.rankList.prefabName = "NewUIPrefabs/Rank/rankObj";
                // The list's content is set explicitly, so contents on the next line skips this
                // view and only fills the others.
                rank.rankList.content = child(rank.rankList.gameObject, "content").GetComponent<RectTransform>();
                contents(go);
                // Each of the three tabs gets a "label" child with a Text.
                foreach (var tab in new[] { rank.DayRankButton, rank.WeekRankButton, rank.TotalRankButton }) child(tab.gameObject, "label").AddComponent<UnityEngine.UI.Text>();
            },
        });
        Player.prefabs["NewUIPrefabs/Rank/rankObj"] = new ObjectSpec("rankObj", typeof(RankObj))
        {
            values = go =>
            {
                // The row's "UserButton" child takes the ButtonBase script.
                child(go, "UserButton").AddComponent<ButtonBase>();
                var row = go.GetComponent<RankObj>();
                // The destroyed link is cleared, and the row is left to be pointed at its window
                // when filled.
                Object.DestroyImmediate(row.rankUI.gameObject);   // set to its window when the row is filled
                row.rankUI = null;
                // There are four medal sprites, matching the comment's grouping of the top three
                // and the rest.
                row.LevelSprite = new Sprite[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };   // the top three's medals and the rest's
            },
        };
        Player.prefabs["NewUIPrefabs/pop_dailysignin"] = new ObjectSpec("pop_dailysignin", typeof(DailySpinGame))
        {
            values = go =>
            {
                var board = go.GetComponent<DailySpinGame>().signinManager;   // seven days
                // All four arrays are brought to seven entries, one per day. Each array pads with
                // copies of its own first element.
                board.daysAnimator = elements(board.daysAnimator, 7);
                board.daysText = elements(board.daysText, 7);
                board.daysImage = elements(board.daysImage, 7);
                board.productImage = elements(board.productImage, 7);
            },
        };
        Player.prefabs["NewUIPrefabs/Activity/pop_Activity"] = spec("pop_Activity", none, typeof(PopActivityUI));
        Player.prefabs["NewUIPrefabs/LevelUpHintUI"] = new ObjectSpec("LevelUpHintUI", typeof(LevelUpHintUI))
        {
            values = go => go.GetComponent<LevelUpHintUI>().flyCoinFromRT.localPosition = new Vector3(0, -300, 0),   // below the top bar's coins
        };
        Player.prefabs["NewUIPrefabs/Mission/MissionPointHint"] = spec("MissionPointHint", none, typeof(MissionPointHint));
        Player.prefabs["NewUIPrefabs/marqueeMessage"] = spec("marqueeMessage", none, typeof(MarqueeMessage));
        Player.prefabs["NewUIPrefabs/Page/page_dailymission"] = spec("page_dailymission", none, typeof(Page), typeof(Page_DailyMissionUI));
        Player.prefabs["NewUIPrefabs/Mission/taskHint"] = spec("taskHint", none, typeof(TaskHintUI));
        Player.fieldPrefabs["Page_DailyMissionUI.taskHintPrefab"] = "NewUIPrefabs/Mission/taskHint";
        Player.prefabs["NewUIPrefabs/Page/page_usermenu"] = spec("page_usermenu", none, typeof(Page), typeof(Page_UserMenuUI), typeof(UserInfoBannerUI));
        Player.prefabs["NewUIPrefabs/UserMenu/changeName"] = new ObjectSpec("ChangeNameButton", typeof(ChangeNameButton))
        {
            inactive = new[] { "PlayerChangeNameScreen" },
            values = go =>
            {
                var rename = go.GetComponent<ChangeNameButton>();
                // The input field draws through the rename script's name text.
                rename.InputPlayerNameField.textComponent = rename.InputPlayerName;
                // Both controls move onto the change-name screen. That screen starts inactive, so
                // they stay hidden until it opens.
                rename.InputPlayerNameField.transform.SetParent(rename.PlayerChangeNameScreen.transform, false);
                rename.ChangeNameConfirmButton.transform.SetParent(rename.PlayerChangeNameScreen.transform, false);
                // The linked menu is destroyed. The userMenu prefab below sets the field to the
                // real menu when it makes this button.
                Object.DestroyImmediate(rename.userMenu.gameObject);   // the older menu it sits in
            },
        };
        Player.prefabs["NewUIPrefabs/Page/page_usersetting"] = new ObjectSpec("page_usersetting", typeof(Page), typeof(PageUserSetting))
        {
            values = go => Object.Instantiate(Resources.Load<GameObject>("NewUIPrefabs/UserMenu/userMenu"), go.transform).name = "UserMenu",
        };
        Player.prefabs["NewUIPrefabs/UserMenu/userMenu"] = new ObjectSpec("UserMenu", typeof(UnityEngine.UI.Image), typeof(ButtonBase), typeof(PopUpEffect), typeof(UserMenuUI))
        {
            values = go =>
            {
                // The button comes from the changeName prefab and is renamed to drop the "(Clone)"
                // suffix.
                var rename = Object.Instantiate(Resources.Load<GameObject>("NewUIPrefabs/UserMenu/changeName"), go.transform);
                rename.name = "ChangeNameButton";
                // This link replaces the one that the changeName prefab destroys.
                rename.GetComponent<ChangeNameButton>().userMenu = go.GetComponent<UserMenuUI>();
                // Every toggle, including those under inactive children, gets a "Checkmark" image
                // as the graphic it shows when on.
                foreach (var toggle in go.GetComponentsInChildren<UnityEngine.UI.Toggle>(true)) toggle.graphic = child(toggle.gameObject, "Checkmark").AddComponent<UnityEngine.UI.Image>();
            },
        };
        Player.prefabs["NewUIPrefabs/UserMenu/languageOption"] = spec("languageOption", none, typeof(LanguageFilterOption));
        // The menu's language option field maps to the option prefab.
        Player.fieldPrefabs["UserMenuUI.LanguageoptionPrefab"] = "NewUIPrefabs/UserMenu/languageOption";
        Player.prefabs["NewUIPrefabs/Page/page_invitation"] = new ObjectSpec("page_invitation", typeof(Page), typeof(InputInviteUI), typeof(MyInviteScreenUI))
        {
            values = go => { var screen = go.GetComponent<MyInviteScreenUI>(); screen.textMyInviteCode = elements(screen.textMyInviteCode, inviteCodeLength); },
        };
        Player.prefabs["NewUIPrefabs/Invitation/pop_invite"] = new ObjectSpec("pop_invite", typeof(InvitePopUI))
        {
            inactive = new[] { "shareScreen" },
            values = go =>
            {
                // The share screen starts inactive, so the three buttons moved onto it stay hidden
                // until it is shown.
                var pop = go.GetComponent<InvitePopUI>();   // the share buttons sit on the share screen
                foreach (var button in new[] { pop.shareToFriendButton, pop.shareToMyAreaButton, pop.cancelShareButton }) button.transform.SetParent(pop.shareScreen.transform, false);
            },
        };
        Player.prefabs["NewUIPrefabs/ApkUpdateUI"] = spec("ApkUpdateUI", none, typeof(ApkUpdateUI));
        // The root that the flying coins (CoinFly) are put under.
        add(GameDefine.SCENE_ROOM_CLOW, spec("UIRoot", none));
    }

    // One text for each character of an invite code: "IV" and a four-digit account.
    const int inviteCodeLength = 6;

    // An array of count from a linked one: its first elements and copies of its first.
    static T[] elements<T>(T[] from, int count) where T : Component
    {
        // The result always has count entries. If from has more, only its first count are used. If
        // from is empty and count is positive, reading from[0] throws.
        var all = new T[count];
        // Copies go under the first element's parent, so they sit beside the linked ones. For
        // example, from = [a, b] and count 4 give [a, b, copy of a, copy of a].
        for (int i = 0; i < all.Length; i++) all[i] = i < from.Length ? from[i] : Object.Instantiate(from[0], from[0].transform.parent);
        return all;
    }
}
