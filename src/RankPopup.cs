/*
 * Leaderboard data: an array of entries, each with identity, score and rank.
 */
using UnityEngine;
public class RankData
{
    public RankItemData[] listItems;
}
public class RankItemData
{
    public string name;
    public string userId;
    public string avatarUrl;
    public long score;
    public int rank;
}
