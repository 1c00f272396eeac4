/*
 * Carries a player's match outcome: SelfResult holds their own stars, rank, combo and result, and
 * TeamFinishResult adds the top ten and team standings.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelfResult
{
    public int addStars;                                    //获得星星数
    public int selfIndex;                                   //在服务器中的排名
    public int combo;
    public GameResultData myGameResultData;       //我自己的数据信息
}

public class TeamFinishResult
{
    public List<GameResultData> topTen;
    public List<GameResultData> myTeamRankings;
    public SelfResult selfResult;

    /// <summary>
    /// Keeps the given lists by reference without copying them; null arguments are stored
    /// unchanged.
    /// </summary>
    public TeamFinishResult(List<GameResultData> topTen, List<GameResultData> myTeamRankings, SelfResult selfResult)
    {
        this.topTen = topTen;
        this.myTeamRankings = myTeamRankings;
        this.selfResult = selfResult;
    }
}
