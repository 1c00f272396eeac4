/*
 * Gives typed static properties over Unity PlayerPrefs, one per stored setting. Each property
 * looks up its key in the prefItems table and calls a static helper on the matching item class.
 * The helper casts the item and reads the key with its registered default or writes the new value.
 * Registering every item with its default in one table lets clearAll and reset write each default
 * back in a single loop. Gift display history lives outside the table: numbered keys whose count
 * is itself a table item.
 */
using System.Collections.Generic;

using UnityEngine;

public class Preferences {
    /// <summary>
    /// Lets the reset loops treat items of different value types alike.
    /// </summary>
    private interface IPrefItem {
        void reset();
    }

    /// <summary>
    /// Pairs a PlayerPrefs key with the value returned when that key has never been written; reset
    /// writes that default back rather than deleting the key.
    /// </summary>
    private abstract class PrefItem<T> : IPrefItem {
        public readonly string key;
        public readonly T defaultValue;
        public PrefItem(string key, T defaultValue) {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public abstract T get();
        public abstract void set(T value);

        public void reset() {
            this.set(this.defaultValue);
        }
    }

    private class StringPrefItem : PrefItem<string> {
        public StringPrefItem(string key, string defaultValue) : base(key, defaultValue) { }

        /// <summary>
        /// Casts the table entry to this class. An entry registered as another item type throws
        /// InvalidCastException here, so each property must use the helper class its key was
        /// registered with.
        /// </summary>
        public static new string get(IPrefItem item) { return ((StringPrefItem)item).get(); }

        public static void set(IPrefItem item, string value) { ((StringPrefItem)item).set(value); }

        /// <summary>
        /// Returns defaultValue while the key is absent, so a fresh install reads the table's
        /// defaults without anything having been written.
        /// </summary>
        public override string get() {
            return PlayerPrefs.GetString(this.key, this.defaultValue);
        }

        public override void set(string value) {
            PlayerPrefs.SetString(this.key, value);
        }
    }

    private class IntPrefItem : PrefItem<int> {
        public IntPrefItem(string key, int defaultValue) : base(key, defaultValue) { }

        public static new int get(IPrefItem item) { return ((IntPrefItem)item).get(); }

        public static void set(IPrefItem item, int value) { ((IntPrefItem)item).set(value); }

        public override int get() {
            return PlayerPrefs.GetInt(this.key, this.defaultValue);
        }

        public override void set(int value) {
            PlayerPrefs.SetInt(this.key, value);
        }
    }

    private class FloatPrefItem : PrefItem<float> {
        public FloatPrefItem(string key, float defaultValue) : base(key, defaultValue) { }

        public static new float get(IPrefItem item) { return ((FloatPrefItem)item).get(); }

        public static void set(IPrefItem item, float value) { ((FloatPrefItem)item).set(value); }

        public override float get() {
            return PlayerPrefs.GetFloat(this.key, this.defaultValue);
        }

        public override void set(float value) {
            PlayerPrefs.SetFloat(this.key, value);
        }
    }

    private class BoolPrefItem : PrefItem<bool> {
        public BoolPrefItem(string key, bool defaultValue) : base(key, defaultValue) { }

        public static new bool get(IPrefItem item) { return ((BoolPrefItem)item).get(); }

        public static void set(IPrefItem item, bool value) { ((BoolPrefItem)item).set(value); }

        public override bool get() {
            // Bools are stored as ints: true as 1 and false as 0. Any nonzero stored value reads
            // as true.
            return (PlayerPrefs.GetInt(this.key, this.defaultValue ? 1 : 0) != 0);
        }

        public override void set(bool value) {
            PlayerPrefs.SetInt(this.key, value ? 1 : 0);
        }

    }

    /// <summary>
    /// Built during type initialization, so a repeated key makes the first use of Preferences
    /// throw, and a property whose key is missing throws KeyNotFoundException on access.
    /// </summary>
    private static Dictionary<string, IPrefItem> prefItems = new Dictionary<string, IPrefItem>() {
        /// Server
        { lastServerIndexKey, new IntPrefItem(lastServerIndexKey, -1) },
        /// Account
        { termsOfUseAgreedKey, new BoolPrefItem(termsOfUseAgreedKey, false) },
        { loginTypeKey, new IntPrefItem(loginTypeKey, -1) },
        { tokenKey, new StringPrefItem(tokenKey, string.Empty) },
        { twBindIdKey, new StringPrefItem(twBindIdKey, string.Empty) },
        { changeNameKey, new BoolPrefItem(changeNameKey,true) },
        { notShowExchangeOverKey, new BoolPrefItem(notShowExchangeOverKey, false) },
        { loginTimeKey, new StringPrefItem(loginTimeKey, "0") },

        /// Inventory
        { bagCountKey, new IntPrefItem(bagCountKey, 0) },
        { mailCountKey, new IntPrefItem(mailCountKey, 0) },
        { newExchangeProductKey, new BoolPrefItem(newExchangeProductKey, false) },
        { newPurchaseProductKey, new BoolPrefItem(newPurchaseProductKey, false) },
        { missionChestKey, new IntPrefItem(missionChestKey, 0) },
        { topBarRedPointKey, new BoolPrefItem(topBarRedPointKey, false) },

        /// WeiXinInfo
        { weixinLoginKey, new StringPrefItem(weixinLoginKey, string.Empty) },
        { weixinRefreshKey, new StringPrefItem(weixinRefreshKey, string.Empty) },
        { weixinOpenIdKey, new StringPrefItem(weixinOpenIdKey, string.Empty) },

        /// Gift
        { giftShowIndexKey, new IntPrefItem(giftShowIndexKey, 0) },
        { giftPosition_X_Key, new FloatPrefItem(giftPosition_X_Key, 400) },
        { giftPosition_Y_Key, new FloatPrefItem(giftPosition_Y_Key, 400) },

        /// Settings
        { headUrlKey, new StringPrefItem(headUrlKey, string.Empty) },
        { soundVolumeKey, new FloatPrefItem(soundVolumeKey, 1f) },
        { bgmVolumeKey, new FloatPrefItem(bgmVolumeKey, 1f) },
        { screenQualityKey, new BoolPrefItem(screenQualityKey, true) },
        { activityNotifyKey, new BoolPrefItem(activityNotifyKey, true) },
        { newProductNotifyKey, new BoolPrefItem(newProductNotifyKey, true) },
        { occupiedNotifyKey, new BoolPrefItem(occupiedNotifyKey, true) },
        { productOverNotifyKey, new BoolPrefItem(productOverNotifyKey, true) },
        { lastLoginTimeKey, new IntPrefItem(lastLoginTimeKey, 0) },
        { languageKey, new IntPrefItem(languageKey, 1) }
    };

    /// Server
    private const string lastServerIndexKey = "lastServerIndex";
    /// <summary>
    /// A default of -1 means no server has been recorded yet.
    /// </summary>
    public static int lastServerIndex {
        get { return IntPrefItem.get(prefItems[lastServerIndexKey]); }
        set { IntPrefItem.set(prefItems[lastServerIndexKey], value); }
    }

    /// Account
    private const string termsOfUseAgreedKey = "termsOfUseAgreed";
    private const string loginTypeKey = "loginType";
    private const string tokenKey = "token";
    private const string twBindIdKey = "twBindId";
    private const string changeNameKey = "changeName";
    private const string notShowExchangeOverKey = "notShowExchangeOver";
    private const string loginTimeKey = "loginTime";

    public static bool termsOfUseAgreed {
        get { return BoolPrefItem.get(prefItems[termsOfUseAgreedKey]); }
        set { BoolPrefItem.set(prefItems[termsOfUseAgreedKey], value); }
    }
    public static int loginType {
        get { return IntPrefItem.get(prefItems[loginTypeKey]); }
        set { IntPrefItem.set(prefItems[loginTypeKey], value); }
    }
    public static string token {
        get { return StringPrefItem.get(prefItems[tokenKey]); }
        set { StringPrefItem.set(prefItems[tokenKey], value); }
    }
    public static string twBindId {
        get { return StringPrefItem.get(prefItems[twBindIdKey]); }
        set { StringPrefItem.set(prefItems[twBindIdKey], value); }
    }
    /// The older callers' name of twBindId: the same stored item.
    public static string bindId {
        get { return twBindId; }
        set { twBindId = value; }
    }

    public static bool changeName {
        get { return BoolPrefItem.get(prefItems[changeNameKey]); }
        set { BoolPrefItem.set(prefItems[changeNameKey], value); }
    }

    public static bool notShowExchangeOver {
        get { return BoolPrefItem.get(prefItems[notShowExchangeOverKey]); }
        set { BoolPrefItem.set(prefItems[notShowExchangeOverKey], value); }
    }

    /// <summary>
    /// A string item stored under its own key, separate from the int lastLoginTime below; writing
    /// one does not change the other.
    /// </summary>
    public static string LoginTime {
        get { return StringPrefItem.get(prefItems[loginTimeKey]); }
        set { StringPrefItem.set(prefItems[loginTimeKey], value); }
    }


    /// Inventory
    private const string bagCountKey = "bagCount";
    private const string mailCountKey = "mailCount";
    private const string newExchangeProductKey = "newExchangeProduct";
    private const string newPurchaseProductKey = "newPurchaseProduct";
    private const string missionChestKey = "missionChest";
    private const string topBarRedPointKey = "topBarRedPoint";

    public static int bagCount {
        get { return IntPrefItem.get(prefItems[bagCountKey]); }
        set { IntPrefItem.set(prefItems[bagCountKey], value); }
    }
    public static int mailCount {
        get { return IntPrefItem.get(prefItems[mailCountKey]); }
        set { IntPrefItem.set(prefItems[mailCountKey], value); }
    }
    public static bool newExchangeProduct {
        get { return BoolPrefItem.get(prefItems[newExchangeProductKey]); }
        set { BoolPrefItem.set(prefItems[newExchangeProductKey], value); }
    }
    public static bool newPurchaseProduct {
        get { return BoolPrefItem.get(prefItems[newPurchaseProductKey]); }
        set { BoolPrefItem.set(prefItems[newPurchaseProductKey], value); }
    }
    public static int missionChest {
        get { return IntPrefItem.get(prefItems[missionChestKey]); }
        set { IntPrefItem.set(prefItems[missionChestKey], value); }
    }

    /// WeiXinInfo
    private const string weixinLoginKey = "weixinLogin";
    private const string weixinRefreshKey = "weixinRefresh";
    private const string weixinOpenIdKey = "weixinOpenId";

    public static string weixinLogin {
        get { return StringPrefItem.get(prefItems[weixinLoginKey]); }
        set { StringPrefItem.set(prefItems[weixinLoginKey], value); }
    }
    public static string weixinRefresh {
        get { return StringPrefItem.get(prefItems[weixinRefreshKey]); }
        set { StringPrefItem.set(prefItems[weixinRefreshKey], value); }
    }
    public static string weixinOpenId {
        get { return StringPrefItem.get(prefItems[weixinOpenIdKey]); }
        set { StringPrefItem.set(prefItems[weixinOpenIdKey], value); }
    }
    
    /// Settings
    private const string headUrlKey = "headUrl";
    private const string soundVolumeKey = "soundVolume";
    private const string bgmVolumeKey = "bgmVolume";
    private const string screenQualityKey = "screenQuality";
    private const string activityNotifyKey = "activityNotify";
    private const string newProductNotifyKey = "newProductNotify";
    private const string occupiedNotifyKey = "occupiedNotify";
    private const string productOverNotifyKey = "productOverNotify";
    private const string lastLoginTimeKey = "lastLoginTime";
    private const string languageKey = "language";

    public static string headUrl {
        get { return StringPrefItem.get(prefItems[headUrlKey]); }
        set { StringPrefItem.set(prefItems[headUrlKey], value); }
    }
    public static float soundVolume {
        get { return FloatPrefItem.get(prefItems[soundVolumeKey]); }
        set { FloatPrefItem.set(prefItems[soundVolumeKey], value); }
    }
    public static float bgmVolume {
        get { return FloatPrefItem.get(prefItems[bgmVolumeKey]); }
        set { FloatPrefItem.set(prefItems[bgmVolumeKey], value); }
    }
    public static bool screenQuality {
        get { return BoolPrefItem.get(prefItems[screenQualityKey]); }
        set { BoolPrefItem.set(prefItems[screenQualityKey], value); }
    }
    public static bool activityNotify {
        get { return BoolPrefItem.get(prefItems[activityNotifyKey]); }
        set { BoolPrefItem.set(prefItems[activityNotifyKey], value); }
    }
    public static bool newProductNotify {
        get { return BoolPrefItem.get(prefItems[newProductNotifyKey]); }
        set { BoolPrefItem.set(prefItems[newProductNotifyKey], value); }
    }
    public static bool occupiedNotify {
        get { return BoolPrefItem.get(prefItems[occupiedNotifyKey]); }
        set { BoolPrefItem.set(prefItems[occupiedNotifyKey], value); }
    }
    public static bool productOverNotify {
        get { return BoolPrefItem.get(prefItems[productOverNotifyKey]); }
        set { BoolPrefItem.set(prefItems[productOverNotifyKey], value); }
    }
    public static int lastLoginTime {
        get { return IntPrefItem.get(prefItems[lastLoginTimeKey]); }
        set { IntPrefItem.set(prefItems[lastLoginTimeKey], value); }
    }
    /// <summary>
    /// Stored as an int and cast to byte when read; an unchecked cast keeps the low 8 bits, so 257
    /// reads back as 1. The default of 1 applies until a value is written.
    /// </summary>
    public static byte language {
        get { return (byte)IntPrefItem.get(prefItems[languageKey]); }
        set { IntPrefItem.set(prefItems[languageKey], value); }
    }

    /// Methods

    public static void clearAll() {
        // Writes every registered default back. The numbered giftShowID_ keys are not in the table
        // and stay, but giftShowIndex returns to 0, so checkGiftShow ignores them and later
        // overwrites them.
        foreach (IPrefItem item in Preferences.prefItems.Values) {
            item.reset();
        }
    }
    /// <summary>
    /// Same effect as clearAll: every table item gets its default written back.
    /// </summary>
    public static void reset() {
        foreach (KeyValuePair<string, IPrefItem> prefItem in prefItems) {
            prefItem.Value.reset();
        }
    }

    public static void clearAccountPref() {
        // Empties only the token, WeiXin login and bind id. loginType, weixinRefresh and
        // weixinOpenId keep their values.
        Preferences.token = string.Empty;
        Preferences.weixinLogin = string.Empty;
        Preferences.twBindId = string.Empty;
    }

    /// Gift
    private const string giftShowIndexKey = "giftShowIndex";
    private const string giftShowIDKey = "giftShowID_";
    private const string giftPosition_X_Key = "giftPosition_X";
    private const string giftPosition_Y_Key = "giftPosition_Y";
    /// <summary>
    /// Returns true the first time an id is seen and records it. Example: with index 2 and "a", "b"
    /// stored, "c" is written to giftShowID_2, the index becomes 3 and the result is true; a later
    /// "a" returns false.
    /// </summary>
    public static bool checkGiftShow(string idStr) {
        int index = IntPrefItem.get(prefItems[giftShowIndexKey]);
        for (int i = 0; i < index; i++) {
            // Checks slots 0 to index-1 in turn, so each call costs time in proportion to the
            // number of ids recorded. A slot that was never written reads as "-1".
            if (PlayerPrefs.GetString(giftShowIDKey + i, "-1") == idStr) {
                return false;
            }
        }
        // Writes the new id before raising the count; the count decides which slots later scans
        // read.
        PlayerPrefs.SetString(giftShowIDKey + index, idStr);
        index++;
        IntPrefItem.set(prefItems[giftShowIndexKey], index);
        return true;
    }

    /// <summary>
    /// Writes two separate float keys; getGiftPosition reads them back as one Vector2, with 400 for
    /// either one never set.
    /// </summary>
    public static void setGiftPosition(float x,float y) {
        FloatPrefItem.set(prefItems[giftPosition_X_Key], x);
        FloatPrefItem.set(prefItems[giftPosition_Y_Key], y);
    }

    public static Vector2 getGiftPosition () {
        return new Vector2(FloatPrefItem.get(prefItems[giftPosition_X_Key]), FloatPrefItem.get(prefItems[giftPosition_Y_Key]));
    }

}
