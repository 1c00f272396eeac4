/*
 * Plain data for one lobby room, with an event that fires only when notifyChanged is called after
 * its fields change.
 */
using UnityEngine;
using MessagePack;

/// <summary>
/// With true, public fields are serialized under their names as keys, so renaming one changes the
/// data format.
/// </summary>
[MessagePackObject(true)]
public class RoomInfo {

    public string _id;
    public string name;
    public string icon; //アイコン
    public int models;//モデル数

    public int coinCost;
    public int discountCost;
    public int ticketCost;
    public int level; //参加資格最低レベル
    public int[] tag; //タグ
    public int kind;//部屋種別
    public int levelConstrain; //レベル制限
    public bool limit; //レベル制限無制限
    public double expired;
    public ROOM_STATUS status; //テーブルステータス
    public bool continued; //チェックイン2回不可
    public bool reserved;
    public string[] preorder;
    public int viewerCount;
    public string player;  // 比較用の相手プレイヤー

    public RoomInfo() {
    }

    public event System.Action onChanged;

    public void notifyChanged() {
        // With no subscribers the event is null, so calling it without this check would throw.
        if(onChanged != null) {
            onChanged();
        }
    }

    public string toString() {
        return string.Format("id:{0}, name:{1}, models:{2}, kind:{3}, url:{4}",
                             _id, name, models, kind, icon);
    }

}
