/*
 * Plain data pairing an item id with an amount, with no behavior of its own.
 */
using UnityEngine;
 

public class GameReward
{
    public int item;
    public int amount;
}
