/*
 * Plain data pairing an account id with a message text.
 */
using UnityEngine;

using enums;

public class PlayerMsgInfo 
{
    public string accountId;
    public string message;
}
