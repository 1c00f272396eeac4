class WeiXinApiResponse
{
	public int errcode;
	public string errmsg;
}

class WeiXinUserInfoResponse
{
	public int errcode = 0;
	public string nickname = null;
	public string unionid = null;
	public int sex;
	public string language = null;
	public string city = null;
	public string province = null;
	public string[] privilege = null;
	public string headimgurl = null;
	public string country = null;
}

class GetAccessTokenResponse
{
	public int errcode = 0;
	public string errmsg = null;
	
	public string openid = null;
	public string access_token = null;
	public string expires_in = null;
	public string scope = null;
	public string refresh_token = null;
}
