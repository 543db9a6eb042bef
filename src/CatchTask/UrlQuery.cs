/*
 * Turns a URL into a page template and fills it in. GetCanChangeCycQueryUrl replaces one query
 * value with the {_PAGES_NUM_} marker, ChangCycQueryVal swaps that marker for a page number, and
 * IsRightQuery tests whether a key appears as a query parameter. The methods are static and share
 * only the marker string, so a template built by the first must keep the marker unchanged for the
 * second to find it.
 */
using System;
using System.Windows.Forms;


namespace WELVINEX.WebCatcher.CatchTask
{
    [Serializable]
    public  class UrlQuery
    {
        public UrlQuery()
        {
        }

        /// <summary>
        /// Every occurrence of this text is replaced, so a URL that holds it twice gets the page
        /// number in both places.
        /// </summary>
        public static string PagesPetSign = "{_PAGES_NUM_}";


        /// <summary>
        /// 改变地址中需要变化的值
        /// 例如：http://www.163.com/?PageIDD={_PAGES_NUM_}&a=5
        /// </summary>
        /// <param name="url"></param>
        /// <param name="pageNum"></param>
        /// <returns></returns>
        public static string ChangCycQueryVal(string url, int pageNum)
        {
            //循环的地方，需要把querystring属性放在变化url别的地方
            //此连接表示当前的地方，将来将需要变化的地方{_PAGES_NUM_}换成相应的数字
            return url.Replace(PagesPetSign, pageNum.ToString());
        }
        /// <summary>
        /// 从querystring从获取包含关键字的需要变化的地方并构建成PagesPetSign类型的querySTring
        /// </summary>
        /// <param name="url"></param>
        /// <param name="queryKey"></param>
        /// <returns></returns>
        public static string GetCanChangeCycQueryUrl(string url, string queryKey)
        {
            string returnVal = "";
            string[] urlParts = url.Split('?');//原始URL分割
            returnVal = returnVal + urlParts[0] + "?";//原始域名加？####################
            // With no query string, or an empty one after '?', null is returned, the same result
            // as when the key is not found.
            if (urlParts.Length > 1 && !urlParts[1].Equals("")) //如果数组的值为空的话，说明根本没有变化的值出现，否则继续
            {
                bool isFind = false;//判断是否找到相对应的key
                string[] queryPairs = urlParts[1].Split('&');//urlParts[1] 原始queryStirng###############
                //开始拼接$cmd=tviplayer&flag=1//
                for (int i = 0; i < queryPairs.Length; i++)
                {
                    if (!queryPairs[i].Equals(""))
                    {
                        int p = queryPairs[i].IndexOf("=");
                        string key =null;
                        string val=null;

                        // A pair without '=' leaves val null, so it is rebuilt as "flag=", because
                        // concatenating null adds nothing.
                        if (p == -1)//判断是否出现了_mime=true之类只有key的情况
                            key = queryPairs[i];
                        else
                        {
                            key = queryPairs[i].Substring(0, p);
                            val = queryPairs[i].Substring(p + 1);
                        }

                        if (key != null)
                        {
                            // '&' goes before every pair except the first one written, and empty
                            // pairs such as those from "&&" were skipped above, so no doubled
                            // separators appear.
                            if (!returnVal.EndsWith("?"))
                                returnVal += "&";

                            // The key comparison ignores case, as IsRightQuery does.
                            if (string.Compare(key, queryKey, true) == 0)
                            {
                                returnVal = returnVal + key + "=" + PagesPetSign;
                                // Each pair whose key matches is replaced, so a repeated key
                                // yields more than one marker.
                                isFind = true;
                            }
                            else
                                returnVal = returnVal + key + "=" + val;
                        }
                    }
                }
                //有相对应值从此程序块返回值，否则从else返回
                if (isFind)
                    return returnVal;
                else
                    return null;

            }
            else
                return null;
        }
        /// <summary>
        /// 当queryKey在url中找到对应值的情况下会返回true，否则返回false
        /// 注意：有的url中最后没有&存在，需要检测是否只有一个的情况
        /// </summary>
        /// <param name="url">对应的url</param>
        /// <param name="queryKey">对应的key</param>
        /// <returns></returns>
        public static bool IsRightQuery(string url, string queryKey)
        {
            // The key must follow '?' or '&' and be followed by '=', with both sides lowercased,
            // so "?Page=2" matches key "page" while "?flag" does not; a null url or key gives
            // false.
            if (url != null && queryKey != null)
                if (url.ToLower().IndexOf("?" + queryKey.ToLower() + "=") > 0 
                    || url.ToLower().IndexOf("&" + queryKey.ToLower() + "=") > 0)
                    return true;
                else
                    return false;
            else
                return false;
        }
    }
}
