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
        /// The placeholder token that ChangCycQueryVal replaces with the page number. Stored URLs
        /// contain this exact text.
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
            //此连接表示当前的地方，将来将需要变化的地方{ PageMarkScan }换成相应的数字
            return url.Replace(PagesPetSign, pageNum.ToString());
        }
        /// <summary>
        /// 从querystring从获取包含关键字的需要变化的地方并构建成WebcatcherPetSign类型的querySTring
        /// </summary>
        /// <param name="url"></param>
        /// <param name="queryKey"></param>
        /// <returns></returns>
        public static string GetCanChangeCycQueryUrl(string url, string queryKey)
        {
            // Example: "a.asp?p=3&x=1" with key "p" becomes "a.asp?p={_PAGES_NUM_}&x=1". The
            // method returns null if there is no query string or the key is missing.
            string returnVal = "";
            string currentUrl = url;
            string[] cno = currentUrl.Split('?');//原始URL分割
            // Only the first '?' is treated as the split point. Text after any later '?' is
            // dropped.
            returnVal = returnVal + cno[0].ToString() + "?";//原始域名加？####################
            if (cno.Length > 1 && !cno[1].ToString().Equals("")) //如果数组的值为空的话，说明根本没有变化的值出现，否则继续
            {
                bool isFind = false;//判断是否找到相对应的key
                string[] cnos = cno[1].ToString().Split('&');//cno[1] 原始queryStirng###############
                //开始拼接$cmd=tviplayer&flag=1//
                for (int i = 0; i < cnos.Length; i++)
                {
                    // Empty pieces from "&&" or a trailing '&' are skipped, so no empty pair is
                    // written out.
                    if (!cnos[i].ToString().Equals(""))
                    {
                        int p = cnos[i].ToString().IndexOf("=");
                        string key =null;
                        string val=null;

                        if (p == -1)//判断是否出现了_mime=true之类只有key的情况
                            key = cnos[i].ToString();
                        else
                        {
                            key = cnos[i].ToString().Substring(0, p);
                            val = cnos[i].ToString().Substring(p + 1);
                        }

                        if (key != null)
                        {
                            if (!returnVal.EndsWith("?"))
                                returnVal += "&";

                            // The key comparison ignores case, as IsRightQuery does.
                            if (string.Compare(key, queryKey, true) == 0)
                            {
                                returnVal = returnVal + key + "=" + PagesPetSign;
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
        /// 注意：油管url中最后没有&存在，需要检测是否只有一个的情况
        /// </summary>
        /// <param name="url">对应的url</param>
        /// <param name="queryKey">对应的key</param>
        /// <returns></returns>
        public static bool IsRightQuery(string url, string queryKey)
        {
            // The "> 0" test means a URL that starts with "?key=" does not count. Both checks are
            // case-insensitive.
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
