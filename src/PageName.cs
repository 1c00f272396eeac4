/*
 * Holds the string names of the app's pages, such as the replay page passed to
 * PageManager.nextPage, so callers share one spelling of each name.
 */
using UnityEngine;

public class PageName {
    public static string lobby = "page_lobby";
    public static string menu = "page_usermenu";
    public static string payment = "page_payment";
    public static string main = "page_main";
    public static string bag = "page_bag";
    public static string exchange = "page_exchange";
    public static string mission = "page_dailymission";
    public static string mail = "page_mail";
    public static string invitation = "page_invitation";
    public static string clientsetting = "page_usersetting";
    public static string replay = "page_replay";
}
