/*
 * Serializable data shapes for WeiXin API replies: each subclass adds its own public fields to the
 * shared errcode and errmsg, so one deserialized object carries both.
 */
using System;

[Serializable]
public class WeiXinApiResponse {
    public int errcode;
	public string errmsg;
}

[Serializable]
public class GetAccessTokenResponse : WeiXinApiResponse {
	public string access_token;
	public int expires_in;
	public string refresh_token;
	public string openid;
	public string scope;
}

[Serializable]
public class WeiXinUserInfoResponse : WeiXinApiResponse {
	public string openid;
	public string nickname;
	public string headimgurl;
	public string unionid;
	public int sex;
	public string city;
	public string country;
	public string province;
}
